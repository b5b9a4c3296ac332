/*
 * Declares an empty marker attribute that carries no data.
 */
using ZensaLix.Models.Enums.Portal;
using System;

namespace ZensaLix.Models.Attributes.CultureInfo
{
    public class NotifyAttribute : Attribute
    {
        public NotifyAttribute() { }
    }
}
