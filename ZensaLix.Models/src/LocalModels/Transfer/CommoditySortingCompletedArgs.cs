/*
 * Describes one finished sorting action. The order line id and weight can be set after creation.
 * Source (List or Window) and Mode (Commodity, Customer, Lack or Diff) are fixed by the
 * constructor and have no public setter.
 */
using ZensaLix.AiMVVM.Model;
using System;
using System.Collections.Generic;

namespace ZensaLix.Models.LocalModels.Transfer
{
    public class CommoditySortingCompletedArgs:EventArgs
    {
        public CommoditySortingCompletedArgs(SortingSource source,SortingMode mode)
        {
            this.Source = source;
            this.Mode = mode;
        }
        public string order_commodity_id { get; set; }
        public string Weight { get; set; }

        public SortingSource Source { get;private set; }

        public SortingMode Mode { get;private set; }

        public enum SortingMode
        {
            Commodity=1,
            Customer=2,
            Lack=3,
            Diff = 4
        }

        public enum SortingSource
        {
            List = 1,
            Window = 2
        }
    }
}
