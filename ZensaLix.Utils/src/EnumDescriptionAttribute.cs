/*
 * The readable text of an enum member, read back by EnumUtils.EnumToString.
 */
using System;

namespace ZensaLix.Utils
{
	[AttributeUsage(AttributeTargets.Field)]
	public class EnumDescriptionAttribute : Attribute
	{
		public string Description { get; }

		public EnumDescriptionAttribute(string description)
		{
			Description = description;
		}
	}
}
