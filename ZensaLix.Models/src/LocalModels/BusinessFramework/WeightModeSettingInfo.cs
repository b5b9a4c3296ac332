/*
 * Bindable settings for the weighing scale and the receipt printer. WeightModeSettingInfo stores
 * choices such as connection mode and weight unit twice, once as an int and once as bool flags for
 * radio-style binding. Setting a flag to true writes its number into the int; setting it to false
 * changes nothing. WeightUnitKV describes one unit with its factor to kilograms and derives
 * display text and a removable flag from it. PrinterSettingInfo holds the printer address,
 * switches and print offsets. Only some properties raise change notification.
 */
using ZensaLix.AiMVVM.Model;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace ZensaLix.Models.LocalModels.BusinessFramework
{
    public class WeightModeSettingInfo : ModelBase
    {
        /// <summary>
        /// Port defaults to 9100 when never assigned. Port and Address raise no change
        /// notification, so a bound view keeps the value it first read.
        /// </summary>
        private int port = 9100;
        public string Address {get; set;}
        public int Port { get => port; set => port = value; }
        private int _mode;
        /// <summary>
        /// Mode is the numeric choice written by IsMode0 and IsMode1. Assigning Mode directly does
        /// not update those flags.
        /// </summary>
        public int Mode { get => _mode; set { _mode = value; this.RaisePropertyChanged("Mode"); } }
        /// <summary>
        /// 串口
        /// </summary>
        public string ComName { get; set; }

        public string SelectedScaleType { get; set; }
        public string SelectedClickMode { get; set; }

        private bool _isSelected;
        public bool IsSelected 
        {
            get => _isSelected;
            set { _isSelected = value; this.RaisePropertyChanged("IsSelected"); }
        }

        private bool _isMode0;
        public bool IsMode0
        {
            get => _isMode0;
            set
            {
                _isMode0 = value;
                // Only a true value writes Mode, so turning a flag off leaves Mode unchanged. For
                // example, IsMode1 = true sets Mode to 1, and a later IsMode0 = false leaves it at
                // 1.
                if (_isMode0)
                {
                    this.Mode = 0;
                }
               
                this.RaisePropertyChanged("IsMode0");
            }
        }

        private bool _isMode1;
        public bool IsMode1
        {
            get => _isMode1;
            set
            {
                _isMode1 = value;
                if (_isMode1)
                {
                    this.Mode = 1;
                }
                
                this.RaisePropertyChanged("IsMode1");
            }
        }
        #region Weight

        private int _unit;
        /// <summary>
        /// Unit is written by IsUnit0 (0) and IsUnit1 (1) in the same one-way manner as Mode.
        /// </summary>
        public int Unit { get => _unit; set { _unit = value; this.RaisePropertyChanged("Unit"); } }
        private bool _isUnit0;
        public bool IsUnit0
        {
            get => _isUnit0;
            set
            {
                _isUnit0 = value;
                if (_isUnit0)
                {
                    this.Unit = 0;
                }

                this.RaisePropertyChanged("IsUnit0");
            }
        }

        public string UnitName
        {
            // The name follows IsUnit0 alone, not Unit or IsUnit1. IsUnit0 true gives 斤 and
            // anything else gives kilograms, so with both flags false it still reports kilograms.
            // This property raises no change notification of its own.
            get
            {
                if (!IsUnit0)
                {
                    return "公斤(kg)";
                }
                return "斤";
            }
        }


        private string weightUnits;
        public string WeightUnits { get => weightUnits; set { weightUnits = value;this.RaisePropertyChanged("WeightUnitKVs"); } }

        public int GetRealWeightPeriod { get; set; }

        /// <summary>
        /// 是否显示去皮功能
        /// </summary>
        private bool enableTareLast = false;
        public bool EnableTareLast { get => enableTareLast; set { enableTareLast = value; this.RaisePropertyChanged("EnableTareLast"); } }

        private bool enableRealTimeWeight = false;
        /// <summary>
        /// Unlike the properties around it, assigning this raises no change notification.
        /// </summary>
        public bool EnableRealTimeWeight { get => enableRealTimeWeight; set {  enableRealTimeWeight = value; } }

        private bool showTareLast = false;
        public bool ShowTareLast
        {
            get => showTareLast;
            set { showTareLast = value; this.RaisePropertyChanged("ShowTareLast"); }
        }

        
        /// <summary>
        /// The collection is never created here. It stays null until assigned, and replacing it
        /// raises no notification.
        /// </summary>
        public ObservableCollection<WeightUnitKV> WeightUnitKVs { get; set; }

        private bool _isUnit1;
        public bool IsUnit1
        {
            get => _isUnit1;
            set
            {
                _isUnit1 = value;
                if (_isUnit1)
                {
                    this.Unit = 1;
                }

                this.RaisePropertyChanged("IsUnit1");
            }
        }

        private bool _showImage;
        public bool ShowImage
        {
            get => _showImage;
            set
            {
                _showImage = value;
                this.RaisePropertyChanged("ShowImage");
            }
        }

        /// <summary>
        /// Starts true while ShowImage starts false. The two flags are independent, and setting one
        /// never changes the other.
        /// </summary>
        private bool _notShowImage=true;
        public bool NotShowImage
        {
            get=>_notShowImage;
            set
            {
                _notShowImage = value;
                this.RaisePropertyChanged("NotShowImage");
            }
        }



        /// <summary>
        /// The three precision flags and the two rounding flags below are separate booleans.
        /// Nothing here keeps exactly one flag of each group set.
        /// </summary>
        private bool precision1;
        public bool Precision1
        {
            get => precision1;
            set
            {
                precision1 = value;
                this.RaisePropertyChanged("Precision1");
            }
        }
        private bool precision2;
        public bool Precision2
        {
            get => precision2;
            set
            {
                precision2 = value;
                this.RaisePropertyChanged("Precision2");
            }
        }
        private bool precision3;
        public bool Precision3
        {
            get => precision3;
            set
            {
                precision3 = value;
                this.RaisePropertyChanged("Precision3");
            }
        }



        private bool roundType1;
        public bool RoundType1
        {
            get => roundType1;
            set
            {
                roundType1 = value;
                this.RaisePropertyChanged("RoundType1");
            }
        }
        private bool roundType2;
        public bool RoundType2
        {
            get => roundType2;
            set
            {
                roundType2 = value;
                this.RaisePropertyChanged("RoundType2");
            }
        }

        /// <summary>
        /// 是否反转数值
        /// </summary>
        private bool inverseScale;
        public bool InverseScale
        {
            get=>inverseScale;
            set
            {
                inverseScale = value;
                this.RaisePropertyChanged("InverseScale");
            }
        }


        #endregion

        /// <summary>
        /// Label options in the shared id-and-name shape; null until assigned.
        /// </summary>
        public List<JsonModels.Public.IdName> OrderLabels { get; set; }

    }

    public class WeightUnitKV : ModelBase
    {
        private string unit;
        public string Unit
        {
            get { return unit; }
            set { unit = value;this.RaisePropertyChanged("Unit"); this.RaisePropertyChanged("Desc"); }
        }

        private double? factor;
        public double? Factor
        {
            get { return factor; }
            set { factor = value; this.RaisePropertyChanged("Factor"); this.RaisePropertyChanged("Desc"); }
        }

        public string Desc
        {
            // Builds a conversion line for every unit except kilograms and null or empty units.
            // For example, Unit 斤 with Factor 0.5 gives "1 斤 = 0.5 公斤(kg)", and a null Factor
            // leaves the number blank. The Unit and Factor setters both raise Desc, so bound text
            // follows either change.
            get
            {
                if(Unit != "公斤(kg)" && !string.IsNullOrEmpty(Unit))
                {
                    return $"1 {Unit} = {Factor} 公斤(kg)";
                }
                return "";
            }
        }

        private bool _isSelected;
        public bool IsSelected
        {
            get { return _isSelected; }
            set { _isSelected = value; this.RaisePropertyChanged("IsSelected"); }
        }

        public bool EnableRemove
        {
            // The two built-in units, 斤 and kilograms, cannot be removed; every other unit,
            // including null, can. Unit's setter does not raise EnableRemove.
            get
            {
                return Unit != "斤" && Unit != "公斤(kg)";
            }
        }
    }
    /// <summary>
    /// 小票打印机设置信息
    /// </summary>
    public class PrinterSettingInfo : ModelBase
    {
        /// <summary>
        /// Port has the same 9100 default as the scale settings. Address, Port, PrinterName and the
        /// offsets raise no change notification.
        /// </summary>
        private int port = 9100;
        public string Address { get; set; }
        public int Port { get => port; set => port = value; }
        private bool _isPrinterOpened;
        /// <summary>
        /// 小票打印机是否启用
        /// </summary>
        public bool IsPrinterOpened { get { return _isPrinterOpened; } set { _isPrinterOpened = value; this.RaisePropertyChanged("IsPrinterOpened"); } }

        private bool _disablePrinterTicket;
        /// <summary>
        /// 禁止小票打印机自动打印小票
        /// </summary>
        public bool DisablePrinterTicket { get { return _disablePrinterTicket; } set { _disablePrinterTicket = value; this.RaisePropertyChanged("DisablePrinterTicket"); } }

        private bool enabelTicketCount;
        /// <summary>
        /// 启用打印小票数量
        /// </summary>
        public bool EnabelTicketCount { get { return enabelTicketCount; } set { enabelTicketCount = value; this.RaisePropertyChanged("EnabelTicketCount"); } }

        /// <summary>
        /// 小票打印机名称
        /// </summary>
        public string PrinterName { get; set; }

        private bool _isSelected;

        public bool IsSelected 
        {
            get => _isSelected;
            set { _isSelected = value; this.RaisePropertyChanged("IsSelected"); }
        }


        private float offsetX;
        public float OffsetX { get => offsetX; set => offsetX = value; }
        private float offsetY;
        public float OffsetY { get => offsetY; set => offsetY = value; }
        private float marginX;
        public float MarginX { get => marginX; set => marginX = value; }

    }
}
