/*
 * Holds one WeightUnitKV for a view to bind. The constructor sets nothing, so the value starts
 * null, and assigning it raises no change notification.
 */
using ZensaLix.AiMVVM.Model;
using ZensaLix.AiMVVM.ViewModel;
using ZensaLix.BusinessCommon.CommonService;
using static ZensaLix.BusinessFramework.ContextService;
using ZensaLix.BusinessFramework.Services;
using ZensaLix.Models.LocalModels.BusinessFramework;
using ZensaLix.UIResources.Enums;
using ZensaLix.Utils;

namespace WinSorting.WPF.ViewModels
{
    public class AddWeightUnitViewModel : ViewModelBase
    {
        public WeightUnitKV WeightUnitKV { get; set; }
        public AddWeightUnitViewModel()
        {
        }
    }
}
