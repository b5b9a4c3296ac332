/*
 * Holds a delivery-date filter for binding. An unset date is shown as a prompt text.
 */
using ZensaLix.AiMVVM.Model;

namespace ZensaLix.Models.LocalModels.Filter
{
    public class FilterInfo : ModelBase
    {
        private string _startDate;
        public string StartDate
        {
            get 
            {
                // A null or empty value is replaced by the prompt, and the prompt is stored, so
                // readers never see an empty string and get the prompt text instead.
                if (string.IsNullOrEmpty(this._startDate))
                {
                    this._startDate = "请选择发货日期";
                }
                return _startDate;
            }
            set
            {
                _startDate = value;
                this.RaisePropertyChanged("StartDate");
            }
        }

    }
}
