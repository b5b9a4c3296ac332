/*
 * A TextBox with a themed default style that exposes corner radius and clear-button visibility as
 * dependency properties. After the template is applied, the part named btnClear is wired so that a
 * click empties Text. A text-change handler enforces a length limit: it restores the last text
 * that fit and shows an information popup.
 */
using System;
using System.Windows;
using System.Windows.Controls;


namespace ZensaLix.UIResources.Controls
{
    /// <summary>
    /// A TextBox control with rounded corners and a clear button.
    /// </summary>
    [TemplatePart(Name=ClearButtonName,Type=typeof(Button))]
    public class AiTextBox : TextBox
    {
        static AiTextBox()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(AiTextBox), new FrameworkPropertyMetadata(typeof(AiTextBox)));
        }

        /// <summary>
        /// The lookup result is cast to AiButton, so a part with this name of any other type leaves
        /// the clear button unwired.
        /// </summary>
        private const string ClearButtonName = "btnClear";
        private AiButton _btnClear;

        #region 自定义属性
        /// <summary>
        /// 圆角半径
        /// </summary>
        public CornerRadius CornerRadius
        {
            get { return (CornerRadius)GetValue(CornerRadiusProperty); }
            set { SetValue(CornerRadiusProperty, value); }
        }
        public static readonly DependencyProperty CornerRadiusProperty =
            DependencyProperty.Register("CornerRadius", typeof(CornerRadius), typeof(AiTextBox), new PropertyMetadata(new CornerRadius(0)));

        /// <summary>
        /// 清空按扭显示状态
        /// </summary>
        public Visibility ClearButtonVisibility
        {
            get { return  (Visibility)GetValue(ClearButtonVisibilityProperty); }
            set { SetValue(ClearButtonVisibilityProperty, value); }
        }
        /// <summary>
        /// The default is Collapsed, so the clear button stays hidden unless a caller shows it.
        /// </summary>
        public static readonly DependencyProperty ClearButtonVisibilityProperty =
            DependencyProperty.Register("ClearButtonVisibility", typeof(Visibility), typeof(AiTextBox), new PropertyMetadata(Visibility.Collapsed));
        #endregion

        #region 事件处理
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // OnApplyTemplate runs again whenever the template is replaced, and each run wires
            // whichever part the new template supplies.
            _btnClear = GetTemplateChild(ClearButtonName) as AiButton;
            if (_btnClear != null)
            {
                _btnClear.Click += new RoutedEventHandler(_btnClear_Click);
            }
        }

        #region 限制输入项长度，并作提示
        /// <summary>
        /// Holds the last text that fit within the limit and is restored when input goes over it.
        /// </summary>
        private string _oldText = "";
        private int _maxLength = 0;
        
        private void AiTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // A limit below 1 means no limit, so the handler returns at once.
            if (_maxLength < 1) return;
            if (this.Text.Length <= _maxLength)
            {
                // Example: with a limit of 5, "abcde" is stored here. Typing "f" gives length 6,
                // which exceeds 5, so Text is reset to "abcde".
                _oldText = this.Text;
                return;
            }

            // Trims the stored text so that restoring it can never exceed the limit itself.
            // Assigning Text raises this handler again, and that pass now fits and is stored.
            if (_oldText.Length > _maxLength)
            {
                _oldText = _oldText.Substring(0, _maxLength);
            }
            this.Text = _oldText;
            // Shows an information popup that states the character limit.
            ZensaLix.Utils.DispatcherUtils.Invoke(() =>
            {
                AiPopupMsgBox.Show("您已输入了" + _maxLength.ToString() + "个字符最大长度限制的字符。",
                    "", ZensaLix.UIResources.Enums.MessageImage.Information);
            });
        }
        #endregion

        #region 清空按扭
        /// <summary>
        /// Emptying Text raises TextChanged like any other edit.
        /// </summary>
        private void _btnClear_Click(object sender, RoutedEventArgs e)
        {
            this.Text = "";
        }
        #endregion
        #endregion
    }
}
