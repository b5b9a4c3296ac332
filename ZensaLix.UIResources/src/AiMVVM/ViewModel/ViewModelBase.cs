/*
 * Base of the view models; property change notification comes from ModelBase.
 */
using ZensaLix.AiMVVM.Model;

namespace ZensaLix.AiMVVM.ViewModel
{
    public class ViewModelBase : ModelBase
    {
    }
}
