/*
 * Holds the portal settings for a settings view, filled in the constructor from the app config
 * service's default portal settings. LoadingVisiblity lets the view show or hide a loading
 * indicator. Both setters raise change notifications by the exact property name so bindings
 * refresh.
 */
using ZensaLix.AiMVVM.Model;
using ZensaLix.AiMVVM.ViewModel;
using ZensaLix.BusinessFramework;
using ZensaLix.Models.LocalModels.BusinessFramework;
using System.Windows;

namespace WinSorting.WPF.ViewModels
{
    public class ProtalSettingViewModel : ViewModelBase
    {
        private PortalSetitingInfo protalSetting;

        public PortalSetitingInfo ProtalSetting
        {
            get
            {
                // Lazily creates an empty settings object, so bindings never read null, even after
                // the setter was given null.
                if (protalSetting == null)
                {
                    protalSetting = new PortalSetitingInfo();
                }
                return protalSetting;
            }
            set
            {
                protalSetting = value;
                this.RaisePropertyChanged("ProtalSetting");
            }
        }

        Visibility _loadingVisiblity = Visibility.Collapsed;
        public Visibility LoadingVisiblity
        {
            get { return _loadingVisiblity; }
            set
            {
                _loadingVisiblity = value;
                RaisePropertyChanged("LoadingVisiblity");
            }
        }

        public ProtalSettingViewModel()
        {
            ProtalSetting = BusinessFactory.GetInstance().GetAppConfigService().GetDefaultPortalSettingInfo();
        }
    }
}
