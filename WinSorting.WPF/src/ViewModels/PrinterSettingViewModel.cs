/*
 * Loads the saved label-printer and scale settings through the app config service, shows them for
 * editing and writes them back. The constructor reads the stored settings, copies precision,
 * rounding and scanner name into ContextService.GlobalContext, and turns precision and rounding
 * into one-flag-per-option booleans on WeightModeSetting. It then fills the installed-printer and
 * serial-port lists, marking the entry whose name matches the saved one. SavePrinterSetting and
 * SaveWeightModeSetting read the marked entries back into PrinterSetting and WeightModeSetting and
 * persist them, so both lists must be filled before either save runs.
 */
using ZensaLix.AiMVVM.Model;
using ZensaLix.AiMVVM.ViewModel;
using ZensaLix.BusinessCommon;
using ZensaLix.BusinessFramework;
using ZensaLix.BusinessFramework.Models;
using ZensaLix.Models.LocalModels.BusinessFramework;
using ZensaLix.Utils;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing.Printing;
using System.Linq;
using WinSorting.WPF.Utils;
using ZensaLix.Models.JsonModels.Public;

namespace WinSorting.WPF.ViewModels
{
    public class PrinterSettingViewModel : ViewModelBase
    {
        /// <summary>
        /// Each backing field below is created lazily by its getter, so a bound view never reads
        /// null; assigning null resets the property to a new empty instance on the next read.
        /// </summary>
        private PrinterSettingInfo _printerSetting;

        public PrinterSettingInfo PrinterSetting
        {
            get
            {
                if (_printerSetting == null)
                {
                    _printerSetting = new PrinterSettingInfo();
                }
                return _printerSetting;
            }
            set
            {
                _printerSetting = value;
                RaisePropertyChanged(nameof(PrinterSetting));
            }
        }

        private WeightModeSettingInfo _weightModeSetting;

        public WeightModeSettingInfo WeightModeSetting
        {
            get
            {
                if (_weightModeSetting == null)
                {
                    _weightModeSetting = new WeightModeSettingInfo();
                }
                return _weightModeSetting;
            }
            set
            {
                _weightModeSetting = value;
                RaisePropertyChanged(nameof(WeightModeSetting));
            }
        }

        /// <summary>
        /// Starts on the printer page; the enum values below give the other pages.
        /// </summary>
        private SettingType currentSetting = SettingType.Printer;

        public SettingType CurrentSetting
        {
            get => currentSetting;
            set
            {
                currentSetting = value;
                RaisePropertyChanged(nameof(CurrentSetting));
            }
        }

        private ObservableCollection<PrinterSettingInfo> _systemPrinterList;
        /// <summary>
        /// 系统打印机列表
        /// </summary>
        public ObservableCollection<PrinterSettingInfo> SystemPrinterList
        {
            get
            {
                if (_systemPrinterList == null)
                {
                    _systemPrinterList = new ObservableCollection<PrinterSettingInfo>();
                }
                return _systemPrinterList;
            }
            set
            {
                _systemPrinterList = value;
                RaisePropertyChanged(nameof(SystemPrinterList));
            }
        }

        private ObservableCollection<WeightModeSettingInfo> _systemComList;
        /// <summary>
        /// 串口列表
        /// </summary>
        public ObservableCollection<WeightModeSettingInfo> SystemComList
        {
            get
            {
                if (_systemComList == null)
                {
                    _systemComList = new ObservableCollection<WeightModeSettingInfo>();
                }
                return _systemComList;
            }
            set
            {
                _systemComList = value;
                RaisePropertyChanged(nameof(SystemComList));
            }
        }
        /// <summary>
        /// 取重方式列表
        /// </summary>
        public static List<string> refClickModeList = new List<string>()
        {
            "双击取重",
            "单击取重"
        };

        /// <summary>
        /// Filled from refClickModeList in the constructor; index 0 and index 1 are the two entries
        /// the constructor picks from when no click mode was saved.
        /// </summary>
        private ObservableCollection<string> clickModeList;
        /// <summary>
        /// 取重方式列表
        /// </summary>
        public ObservableCollection<string> ClickModeList
        {
            get
            {
                if (clickModeList == null)
                {
                    clickModeList = new ObservableCollection<string>();
                }
                return clickModeList;
            }
            set
            {
                clickModeList = value;
                RaisePropertyChanged(nameof(ClickModeList));
            }
        }

        /// <summary>
        /// A plain List, so only assigning a new list notifies the view; adding items to it does
        /// not.
        /// </summary>
        private List<string> _scaleTypeList;
        /// <summary>
        /// 秤类型列表
        /// </summary>
        public List<string> ScaleTypeList
        {
            get
            {
                if (_scaleTypeList == null)
                {
                    _scaleTypeList = new List<string>();
                }
                return _scaleTypeList;
            }
            set
            {
                _scaleTypeList = value;
                RaisePropertyChanged(nameof(ScaleTypeList));
            }
        }

        private string selectedScaleType;
        /// <summary>
        /// 选中的秤类型
        /// </summary>
        public string SelectedScaleType
        {
            get
            {
                return selectedScaleType;
            }
            set
            {
                selectedScaleType = value;
                RaisePropertyChanged(nameof(SelectedScaleType));
            }
        }

        private string selectedClickMode;
        /// <summary>
        /// 选中的取重方式
        /// </summary>
        public string SelectedClickMode
        {
            get
            {
                return selectedClickMode;
            }
            set
            {
                selectedClickMode = value;
                RaisePropertyChanged(nameof(SelectedClickMode));
            }
        }

        private ObservableCollection<Basket> _basketList;
        /// <summary>
        /// 格口列表
        /// </summary>
        public ObservableCollection<Basket> BasketList
        {
            get
            {
                if (_basketList == null)
                {
                    _basketList = new ObservableCollection<Basket>();
                }
                return _basketList;
            }
            set
            {
                _basketList = value;
                RaisePropertyChanged(nameof(BasketList));
            }
        }

        /// <summary>
        /// 设置参数
        /// </summary>
        public enum SettingType
        {
            Printer = 0,//打印机设置
            WeightMode = 1,//取重方式设置
            Basket = 2,//格子设置
            Product = 3,//产品设置
            Initial=4,//初始化设置
        }

        /// <summary>
        /// 打印机设置
        /// </summary>
        public PrinterSettingViewModel()
        {
            // The config service is asked for each value in turn; GlobalContext is updated here
            // and not only in this view model, so precision, rounding and scanner name take effect
            // app-wide as soon as this screen opens.
            PrinterSetting = BusinessFactory.GetInstance().GetAppConfigService()
                .GetPrinterSettingInfo();
            WeightModeSetting = BusinessFactory.GetInstance().GetAppConfigService()
                .GetWeightModeSettingInfo();
            ContextService.GlobalContext.Precision = (Precision)BusinessFactory.GetInstance().GetAppConfigService()
                .GetPrecision();
            ContextService.GlobalContext.RoundType = (RoundType)BusinessFactory.GetInstance().GetAppConfigService()
                .GetRoundType();
            // Each flag is true only when the stored value equals that enum member; a stored value
            // that matches none of the three leaves all three false.
            WeightModeSetting.Precision1 = ContextService.GlobalContext.Precision == Precision.One;
            WeightModeSetting.Precision2 = ContextService.GlobalContext.Precision == Precision.Two;
            WeightModeSetting.Precision3 = ContextService.GlobalContext.Precision == Precision.None;
            WeightModeSetting.RoundType1 = ContextService.GlobalContext.RoundType == RoundType.NegativeInfinity;
            WeightModeSetting.RoundType2 = ContextService.GlobalContext.RoundType == RoundType.AwayFromZero;
            //条码枪型号
            ContextService.GlobalContext.ScannerName = BusinessFactory.GetInstance().GetAppConfigService()
                .GetScannerName();
            // Both list loads compare against PrinterSetting and WeightModeSetting, so they must
            // run after those are loaded above.
            GetSystemPrinterList();
            GetSystemComList();

            // The first entry is the default used on the next line when no scale type was saved.
            ScaleTypeList = new List<string>() { "自适应", "一代秤", "二代秤", "无限量", "耀华", "青松柏", "青松柏-TCS150", "智崎", "顶尖", "无限量1", "越秀", "首恒" };
            ClickModeList = new ObservableCollection<string>(refClickModeList);
            SelectedScaleType = (string.IsNullOrEmpty(WeightModeSetting.SelectedScaleType) ? "自适应" : WeightModeSetting.SelectedScaleType);
            // IsMode0 always wins and picks the first click mode; IsMode1 picks the second only
            // when nothing was saved, e.g. IsMode1 true with a saved mode of "" gives
            // ClickModeList[1], while a saved non-empty mode is kept as is. With neither flag set
            // and nothing saved, SelectedClickMode ends up null or empty.
            if (WeightModeSetting.IsMode0)
            {
                SelectedClickMode = ClickModeList[0];
            }
            else if (WeightModeSetting.IsMode1 && string.IsNullOrEmpty(WeightModeSetting.SelectedClickMode))
            {
                SelectedClickMode = ClickModeList[1];
            }
            else
            {
                SelectedClickMode = WeightModeSetting.SelectedClickMode;
            }
            // If the global bin list is null, the BasketList getter hands out a new empty
            // collection instead.
            BasketList = ContextService.GlobalContext.BasketList;

        }

        /// <summary>
        /// Rebuilds SystemPrinterList from the installed printers and marks the one saved in
        /// PrinterSetting; when nothing is saved it marks and saves the first printer. Errors are
        /// logged and swallowed, so the list may be left partly filled.
        /// </summary>
        public void GetSystemPrinterList()
        {
            try
            {
                // Setting null makes the lazy getter return a fresh empty collection, so entries
                // from an earlier call are dropped rather than duplicated.
                DispatcherUtils.Invoke(() => { SystemPrinterList = null; });
                new PrintDocument();
                // string.Equals here is ordinal and case-sensitive, so a saved name must match the
                // installed printer name exactly to be marked.
                foreach (string item3 in PrinterSettings.InstalledPrinters)
                {
                    PrinterSettingInfo printer = new PrinterSettingInfo()
                    {
                        PrinterName = item3,
                        IsSelected = item3.Equals(PrinterSetting.PrinterName)
                    };
                    DispatcherUtils.Invoke(() =>
                    {
                        SystemPrinterList.Add(printer);
                    });
                }

                // The checks run in order: a matched saved printer ends the method, then an empty
                // printer list ends it.
                if (SystemPrinterList.Any(p => p.IsSelected))
                {
                    return;
                }
                if (SystemPrinterList.Count < 1)
                {
                    return;
                }
                // Reached only when no printer matched; a saved name that is not installed leaves
                // every entry unmarked, and only an empty saved name falls back to the first
                // printer. PrinterSetting gets just the IsSelected flag here; its PrinterName is
                // copied from the marked entry later by SavePrinterSetting.
                if (string.IsNullOrEmpty(PrinterSetting.PrinterName))
                {
                    SystemPrinterList.FirstOrDefault().IsSelected = true;
                    PrinterSetting.IsSelected = true;
                    BusinessFactory.GetInstance().GetAppConfigService().SavePrinterSettingInfo(PrinterSetting);
                    return;
                }
            }
            catch (Exception ex)
            {
                Log.Write(Log.LogType.Error, ex, "", "");
            }
        }
        /// <summary>
        /// Same flow as GetSystemPrinterList but for serial ports from SerialPortUtil, matched
        /// against WeightModeSetting.ComName and saved through SaveWeightModeSettingInfo.
        /// </summary>
        public void GetSystemComList()
        {
            try
            {
                DispatcherUtils.Invoke(() => { SystemComList = null; });
                var comList = SerialPortUtil.GetPortNames();
                foreach (var item3 in comList)
                {
                    WeightModeSettingInfo comInfo = new WeightModeSettingInfo()
                    {
                        ComName = item3,
                        IsSelected = item3.Equals(WeightModeSetting.ComName)
                    };
                    DispatcherUtils.Invoke(() =>
                    {
                        SystemComList.Add(comInfo);
                    });
                }
                if (SystemComList.Any(p => p.IsSelected))
                {
                    return;
                }
                if (SystemComList.Count < 1)
                {
                    return;
                }
                // As with printers, the first port is marked and saved only when no port name was
                // stored at all.
                if (string.IsNullOrEmpty(WeightModeSetting.ComName))
                {
                    SystemComList.FirstOrDefault().IsSelected = true;
                    WeightModeSetting.IsSelected = true;
                    BusinessFactory.GetInstance().GetAppConfigService().SaveWeightModeSettingInfo(WeightModeSetting);
                    return;
                }
            }
            catch (Exception ex)
            {
                Log.Write(Log.LogType.Error, ex, "", "");
            }
        }

        /// <summary>
        /// Copies the marked printer's name into PrinterSetting, persists it and passes it to the
        /// print service as the default printer.
        /// </summary>
        public void SavePrinterSetting()
        {
            // With no printers listed nothing is saved, so the stored setting stays unchanged.
            if (SystemPrinterList.Count < 1)
            {
                return;
            }
            // If the list has entries but none is marked, PrinterName becomes null and that null
            // is what gets saved and passed on.
            var itemPrinterSetting = SystemPrinterList.FirstOrDefault(p => p.IsSelected);
            PrinterSetting.PrinterName = itemPrinterSetting?.PrinterName;
            BusinessFactory.GetInstance().GetAppConfigService().SavePrinterSettingInfo(PrinterSetting);
            CommonService.PrintService.SetDefaultPrinter(PrinterSetting.PrinterName);
        }
        /// <summary>
        /// Unlike SavePrinterSetting, this always saves: scale type and click mode are written even
        /// when no serial ports are listed.
        /// </summary>
        public void SaveWeightModeSetting()
        {
            // The stored port name is overwritten only when a port is marked, so with no ports or
            // no selection the previous ComName is kept.
            if (SystemComList != null && SystemComList.Count > 0)
            {
                var itemComSetting = SystemComList.FirstOrDefault(p => p.IsSelected);
                if (itemComSetting != null)
                {
                    WeightModeSetting.ComName = itemComSetting.ComName;
                }
            }
            // The selections made in the view are written back into WeightModeSetting here, so the
            // saved record matches what the user picked, including a null click mode if none was
            // chosen.
            WeightModeSetting.SelectedScaleType = SelectedScaleType;
            WeightModeSetting.SelectedClickMode = selectedClickMode;
            BusinessFactory.GetInstance().GetAppConfigService().SaveWeightModeSettingInfo(WeightModeSetting);

        }
    }
}
