/*
 * Holds one shared settings object for the whole process. Assigning IsSorter raises change
 * notification. The MQTT helper reads MqttConfig when it starts.
 */
using ZensaLix.AiMVVM.Model;
using ZensaLix.Models.JsonModels.Public;

namespace ZensaLix.Models
{
    public class CommonSettings : ModelBase
    {
        public static CommonSettings Instance { get; private set; } = new CommonSettings();

        private bool isSorter;
        public bool IsSorter
        {
            get { return isSorter; }
            set { isSorter = value; RaisePropertyChanged("IsSorter"); }
        }

        public MqttConfig MqttConfig { get; set; }
    }
}
