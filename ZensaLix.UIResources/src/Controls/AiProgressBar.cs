/*
 * Shows a text label on a progress bar. The label sits inside the filled indicator in white once
 * Value exceeds Minimum, and inside the empty track in dark text otherwise. OnApplyTemplate finds
 * the two template borders. On Loaded the label is built and ValueChanged is hooked; each value
 * change then rebuilds the label and logs any exception. Changing Text alone does not redraw the
 * label until the next value change or load.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using ZensaLix.Utils;


namespace ZensaLix.UIResources.Controls
{
    [TemplatePart(Name = PART_TrackName, Type = typeof(Border))]
    [TemplatePart(Name = PART_IndicatorName, Type = typeof(Border))]
    public class AiProgressBar : System.Windows.Controls.ProgressBar
    {
        #region 命令名

        private const string PART_TrackName = "PART_Track";
        private const string PART_IndicatorName = "PART_Indicator";

        #endregion

        #region 变量
        /// <summary>
        /// These stay null until OnApplyTemplate finds the parts, and SetTextParent does nothing
        /// while either one is missing.
        /// </summary>
        Border _borderTrack = null;
        Border _borderIndicator = null;
        #endregion

        #region 依赖属性
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register("Text", typeof(string), typeof(AiProgressBar), new PropertyMetadata(""));
        #endregion

        #region 视觉列表
        /// <summary>
        /// 显示内容
        /// </summary>
        public string Text
        {
            get { return (string)this.GetValue(TextProperty); }
            set { this.SetValue(TextProperty, value); }
        }
        #endregion

        static AiProgressBar()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(AiProgressBar), new FrameworkPropertyMetadata(typeof(AiProgressBar)));
        }

        public AiProgressBar()
        {
            this.Loaded += new RoutedEventHandler(AiProgressBar_Loaded);
           
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            _borderTrack = this.GetTemplateChild(PART_TrackName) as Border;
            _borderIndicator = this.GetTemplateChild(PART_IndicatorName) as Border;
        }

        /// <summary>
        /// ValueChanged is hooked only here, so value changes made before the bar loads do not
        /// refresh the label.
        /// </summary>
        void AiProgressBar_Loaded(object sender, RoutedEventArgs e)
        {
            this.SetTextParent();
            this.ValueChanged +=AiProgressBar_ValueChanged;
        }

        void AiProgressBar_ValueChanged(object sender,RoutedPropertyChangedEventArgs<Double> e)
        {
            try
            {
                this.SetTextParent();
            }
            catch (Exception ex)
            {
                Log.Write(Log.LogType.Error, ex.StackTrace, "进度条AiProgressBar_ValueChanged SetTextParent() 异常", "");
            }
        }

        /// <summary>
        /// 更新显示的效果
        /// </summary>
        void SetTextParent()
        {
            if (_borderIndicator == null || _borderTrack == null)
            {
                return;
            }
            // A new text block is built on each call and both borders are emptied first, so the
            // label appears in exactly one place, e.g. with Minimum 0 a Value of 0 puts it in the
            // track and a Value of 1 moves it to the indicator.
            AiTextBlock _text = new AiTextBlock();
            _text.Text = this.Text;
            _text.FontSize = this.FontSize;
            _text.VerticalAlignment = VerticalAlignment.Center;
            _text.HorizontalAlignment = HorizontalAlignment.Center;

            _borderIndicator.Child = null;
            _borderTrack.Child = null;

            if (this.Value <= this.Minimum)
            {
                _text.Foreground = new SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#222"));
                _borderTrack.Child = _text;
            }
            else
            {
                _text.Foreground = new SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#fff"));
                _borderIndicator.Child = _text;
            }
        }
    }
}
