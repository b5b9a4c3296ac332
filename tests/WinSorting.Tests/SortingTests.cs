using System.Collections.Generic;
using System.Runtime.Serialization;
using WinSorting.WPF.Utils;
using Xunit;

namespace WinSorting.Tests
{
	public class SortingTests
	{
		private class PlainScale : ScalesComHelper
		{
			public PlainScale() : base("COM1") { }
			public decimal Parse(string frame) => ProcessData(frame);
		}

		[Fact]
		public void ScaleFramesBecomeWeightsAndMalformedOnesAreRefused()
		{
			var scale = new PlainScale();
			Assert.Equal(12.50m, scale.Parse(" 12.50\r\n"));
			Assert.Equal(-1m, scale.Parse("ST,GS,12.50kg"));

			// The 1+1 scale's driver is Windows-only, so its callback is driven without opening it.
			var opo = (OnePlusOneScale)FormatterServices.GetUninitializedObject(typeof(OnePlusOneScale));
			var weights = new List<string>();
			opo.WeightChanged += w => weights.Add(w);
			opo.OnOPBoxCallBack("1,0,0,kg,1.250", 14);
			opo.OnOPBoxCallBack("broken", 6);
			Assert.Equal(new[] { "1.250", "0" }, weights);
		}
	}
}
