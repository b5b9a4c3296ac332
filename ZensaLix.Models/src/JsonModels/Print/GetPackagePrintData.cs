/*
 * Defines request and response shapes for label printing. GetPackagePrintDataReq asks
 * sortApi/prePackage/getPrintData for print rows using log_id, package_num, num and commodity_id.
 * PackagePrintData lists the string fields of one printed label row. The two template requests ask
 * for templates of a given type, PICK unless set; their responses return either a list of IdName
 * or a GetPrintTemplate holding templates. The remaining classes are property bags that follow a
 * label template's JSON: page config, data sources, element styles, placement, barcode options and
 * element props.
 */
using ZensaLix.Models.Attributes.Portal;
using ZensaLix.Models.Enums.Portal;
using ZensaLix.Models.JsonModels.Public;
using System.Collections.Generic;

namespace ZensaLix.Models.JsonModels.Print
{
    [Portal(ProtalName = "sortApi/prePackage/getPrintData", PortalType = PortalTypes.Default, RequestMethod = RequestMethods.GET)]
    public class GetPackagePrintDataReq : ReqBase
    {
        /// <summary>
        /// 日志ID（打印日志ID）
        /// </summary>
        public string log_id { get; set; }

        public string package_num { get; set; }

        public string num { get; set; }

        public string commodity_id { get; set; }
    }

    [Portal(ProtalName = "sortApi/prePackage/getPrintData", PortalType = PortalTypes.Default, RequestMethod = RequestMethods.GET)]
    public class GetPackagePrintDataResp : RespBase
    {
        /// <summary>
        /// Kept as a raw JArray, so no element type is fixed here; entries must be read by key or
        /// converted before use.
        /// </summary>
        public Newtonsoft.Json.Linq.JArray data
        {
            get;
            set;
        }
    }

    /// <summary>
    /// 打印数据
    /// </summary>
    public class PackagePrintData
    {
        /// <summary>
        /// 条形码
        /// </summary>
        public string bar_code { get; set; }

        /// <summary>
        /// 商品名称
        /// </summary>
        public string commodity_name { get; set; }

        public string index { get; set; }

        /// <summary>
        /// 打印数量
        /// </summary>
        public string num { get; set; }

        /// <summary>
        /// 打印时间
        /// </summary>
        public string time { get; set; }

        /// <summary>
        /// 单位名称
        /// </summary>
        public string unit { get; set; }

        /// <summary>
        /// 打印人
        /// </summary>
        public string user { get; set; }
    }

    [Portal(ProtalName = "sortApi/sort/getAllTpl", PortalType = PortalTypes.Default, RequestMethod = RequestMethods.GET)]
    public class GetAllPrintTemplateReq : ReqBase
    {
        /// <summary>
        /// Defaults to PICK, so a request that never sets type asks for the PICK category.
        /// </summary>
        private string _type = "PICK";
        /// <summary>
        /// 打印模板类别
        /// PICK（备货区标签 拣货、集货单标签）
        /// PACKAY（称重区、包区标签、周转箱标签、封车标签）
        /// ORDER（订单上容器）
        /// STORESTACK（配集单标签）
        /// CLOSING（关闭分拣标签）
        /// PEOPLEPICK（关闭分拣标签）
        /// </summary>
        public string type { get => _type; set => _type = value; }


        public string id { get; set; }
    }



    [Portal(ProtalName = "sortApi/sort/getTpl", PortalType = PortalTypes.Default, RequestMethod = RequestMethods.GET)]
    public class GetAllPrintTemplateResp : RespBase
    {
        /// <summary>
        /// A public field rather than a property; Newtonsoft.Json still fills public fields, so the
        /// list deserializes normally.
        /// </summary>
        public List<IdName> data;
    }


    [Portal(ProtalName = "sortApi/sort/getTpl", PortalType = PortalTypes.Default, RequestMethod = RequestMethods.GET)]
    public class GetPrintTemplateReq : ReqBase
    {
        /// <summary>
        /// Also defaults to PICK when type is never set.
        /// </summary>
        private string _type = "PICK";
        /// <summary>
        /// 打印模板类别
        /// PICK（备货区标签 拣货、集货单标签）
        /// PACKAY（称重区、包区标签、周转箱标签、封车标签）
        /// ORDER（订单上容器）
        /// STORESTACK（配集单标签）
        /// CLOSING（关闭分拣标签）
        /// PEOPLEPICK（关闭分拣标签）
        /// </summary>
        public string type { get => _type; set => _type = value; }


        public string id { get; set; }
    }



    [Portal(ProtalName = "sortApi/sort/getTpl", PortalType = PortalTypes.Default, RequestMethod = RequestMethods.GET)]
    public class GetPrintTemplateResp : RespBase
    {
        public GetPrintTemplate data { get; set; }
    }


    public class GetPrintTemplate : ZensaLix.AiMVVM.Model.ModelBase
    {
        /// <summary>
        /// INCLU_ITEM holds a single template, while PrintDataList is a lazily created observable
        /// list, so binding to it never meets null.
        /// </summary>
        public PrintTemplate INCLU_ITEM { get; set; }

        private global::System.Collections.ObjectModel.ObservableCollection<PrintTemplate> _printDataList;
        public global::System.Collections.ObjectModel.ObservableCollection<PrintTemplate> PrintDataList { get => _printDataList ?? (_printDataList = new global::System.Collections.ObjectModel.ObservableCollection<PrintTemplate>()); set { _printDataList = value; RaisePropertyChanged(); } }

    }


    public class PageSizeOption
    {
        public int width { get; set; }
        public int height { get; set; }
    }
    /// <summary>
    /// One entry offered by a data source, with label, key and type; DataSourceList.items groups
    /// these under a titled source.
    /// </summary>
    public class Item
    {
        public string label { get; set; }
        public string key { get; set; }
        public string type { get; set; }
    }

    public class DataSourceList
    {
        public string title { get; set; }
        public string type { get; set; }
        public IList<Item> items { get; set; }
    }

    /// <summary>
    /// Template-wide settings. Paper size and offsets arrive as strings, printDirection as an int
    /// and px2mmRatio as a double, so numeric use of the string fields needs parsing.
    /// pageSizeOptions and dataSourceList stay null if the JSON omits them.
    /// </summary>
    public class Config
    {
        public string name { get; set; }
        public string paperWidth { get; set; }
        public string paperHeight { get; set; }
        public string offsetTop { get; set; }
        public string offsetLeft { get; set; }
        public int printDirection { get; set; }
        public double px2mmRatio { get; set; }
        public string printerKey { get; set; }
        public IList<PageSizeOption> pageSizeOptions { get; set; }
        public IList<DataSourceList> dataSourceList { get; set; }
        public string hidden_bar_code { get; set; }
    }

    /// <summary>
    /// Appearance of one template element. top, left and fontSize are ints and fontSizeMm is a
    /// double, while width, height, lineHeight, borders and spacing stay strings and pass through
    /// unchanged.
    /// </summary>
    public class Style
    {
        public string position { get; set; }
        public int top { get; set; }
        public int left { get; set; }
        public string width { get; set; }
        public string height { get; set; }
        public string fontFamily { get; set; }
        public string fontStyle { get; set; }
        public int fontSize { get; set; }
        public string fontWeight { get; set; }
        public string textAlign { get; set; }
        public string textDecoration { get; set; }
        public string lineHeight { get; set; }
        public string borderTop { get; set; }
        public string borderRight { get; set; }
        public string borderBottom { get; set; }
        public string borderLeft { get; set; }
        public double fontSizeMm { get; set; }
        public string lineHeightMm { get; set; }
        public string letterSpacing { get; set; }
        public string borderStyle { get; set; }
    }

    /// <summary>
    /// Integer fields sit beside string fields suffixed Mm, together with the boolean flags active,
    /// parent and preventDeactivation.
    /// </summary>
    public class ContainerProps
    {
        public int w { get; set; }
        public int h { get; set; }
        public int x { get; set; }
        public int y { get; set; }
        public bool active { get; set; }
        public bool parent { get; set; }
        public bool preventDeactivation { get; set; }
        public int z { get; set; }
        public string xMm { get; set; }
        public string yMm { get; set; }
        public string wMm { get; set; }
        public string hMm { get; set; }
    }

    public class BarcodeOptions
    {
        public bool displayValue { get; set; }
        public int margin { get; set; }
        public string format { get; set; }
    }

    /// <summary>
    /// Content settings of one element, kept as received. barcodeOptions stays null when the JSON
    /// has none.
    /// </summary>
    public class Props
    {
        public string label { get; set; }
        public string value { get; set; }
        public string dataKey { get; set; }
        public bool isShowLabel { get; set; }
        public string code { get; set; }
        public BarcodeOptions barcodeOptions { get; set; }
        public string inPage { get; set; }
        public string src { get; set; }
    }
}
