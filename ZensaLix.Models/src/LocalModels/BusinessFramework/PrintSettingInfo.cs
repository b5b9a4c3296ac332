/*
 * Three on/off print options, for page numbers, preview and a border, with no logic.
 */
using Newtonsoft.Json.Linq;

namespace ZensaLix.Models.LocalModels.BusinessFramework
{
    public class PrintSettingInfo
    {
        public bool PrintPageNo { get; set; }
        public bool ShowPreview { get; set; }
        public bool DrawBorder { get; set; }
    }
}
