/*
 * Base of the bindable models: raises PropertyChanged for the property named by the caller.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace ZensaLix.AiMVVM.Model
{
    public class ModelBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// 通知属性已改变，不传名称时取调用者的属性名
        /// </summary>
        protected void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
