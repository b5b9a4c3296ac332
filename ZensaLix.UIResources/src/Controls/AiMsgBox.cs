/*
 * A message box window reached through a single shared instance. Callers set MsgContent and
 * MsgButtonType before showing it. When the template is applied, the four template buttons are
 * found, the Yes/No labels are chosen from the button type, and click handlers are attached. On
 * Loaded, SetMsgInfo shows or hides buttons for that type and replaces the window content with a
 * centred text block built from MsgContent. Any button click stores a MsgResult, clears the shared
 * instance and closes the window, so the next GetInstance builds a fresh box. A five-second timer
 * can also close it, but only when AutoClose survives SetMsgInfo as true.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Input;
using System;
using System.Runtime.CompilerServices;
using ZensaLix.UIResources.Enums;
using ZensaLix.Utils;

namespace ZensaLix.UIResources.Controls
{
    /// <summary>
    /// AiMsgBox.xaml 的交互逻辑
    /// </summary>

    [TemplatePart(Name = "btnYes", Type = typeof(Button))]
    [TemplatePart(Name = "btnNo", Type = typeof(Button))]
    [TemplatePart(Name = "btnOK", Type = typeof(Button))]
    [TemplatePart(Name = "btnCancel", Type = typeof(Button))]


    public class AiMsgBox : Window
    {
        private const string YesButtonName = "btnYes";
        private const string NoButtonName = "btnNo";
        private const string OKButtonName = "btnOK";
        private const string CancelButtonName = "btnCancel";

        private Button _btnYes;
        private Button _btnNo;
        private Button _btnOK;
        private Button _btnCancel;

        #region ShowMode
        public static readonly DependencyProperty ShowModeProperty = DependencyProperty.Register("ShowMode", typeof(ShowModes), typeof(AiMsgBox),
          new PropertyMetadata(ShowModes.PrepareMode));

        /// <summary>
        /// 获取或设置ShowMode对象
        /// </summary>
        public ShowModes ShowMode
        {
            get { return (ShowModes)GetValue(ShowModeProperty); }
            set { SetValue(ShowModeProperty, value); }
        }
        #endregion

        #region IncludeLacks
        public static readonly DependencyProperty IncludeLacksProperty = DependencyProperty.Register("IncludeLacks", typeof(bool), typeof(AiMsgBox),
          new PropertyMetadata(false));

        /// <summary>
        /// 获取或设置IncludeLacks对象
        /// </summary>
        public bool IncludeLacks
        {
            get { return (bool)GetValue(IncludeLacksProperty); }
            set { SetValue(IncludeLacksProperty, value); }
        }
        #endregion

        public static readonly DependencyProperty ShowIncludeLacksProperty = DependencyProperty.Register("ShowIncludeLacks", typeof(bool), typeof(AiMsgBox),
           new PropertyMetadata(false));

        /// <summary>
        /// 获取或设置ShowIncludeLacks对象
        /// </summary>
        public bool ShowIncludeLacks
        {
            get { return (bool)GetValue(ShowIncludeLacksProperty); }
            set { SetValue(ShowIncludeLacksProperty, value); }
        }

         public MsgResult MsgResult { get; set; }
        public bool AutoClose { get; set; }
        /// <summary>
        /// Holds the shared box between GetInstance and its close. Every close path nulls it,
        /// because a closed Window cannot be shown again.
        /// </summary>
        private static AiMsgBox messageInfo;
        static AiMsgBox()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(AiMsgBox), new FrameworkPropertyMetadata(typeof(AiMsgBox)));
        }

        /// <summary>
        /// 实力对象
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public static AiMsgBox GetInstance()
        {
            // Synchronized on a static method locks on the type, so concurrent callers get the
            // same instance.
            if (messageInfo == null)
            {
                messageInfo = new AiMsgBox();
                // AllowsTransparency must be set before the window is first shown, so it is set
                // here at creation while ShowMode still reads PrepareMode.
                if (messageInfo.ShowMode == ShowModes.PrepareMode)
                {
                    messageInfo.AllowsTransparency = true;
                }
            }
            return messageInfo;
        }

        /// <summary>
        /// Its interval is five seconds. It starts only at the end of SetMsgInfo when AutoClose is
        /// true, and its tick nulls the shared instance and closes the window.
        /// </summary>
        System.Windows.Threading.DispatcherTimer CloseFormTimer = new System.Windows.Threading.DispatcherTimer();
        public string MsgContent = "";
        /// <summary>
        /// Defaults to a single OK button. It is read when the template is applied and again on
        /// Loaded, so it must be set before the box is shown.
        /// </summary>
        private MsgButton _msgButton = MsgButton.OK;
        private AiMsgBox()
        {
            // Hooks left-button dragging, centres the window on screen, turns AutoClose off, and
            // sets the timer to five seconds in a stopped state. Loaded then fills in buttons and
            // text.
            this.InitializeComponent();
            this.Loaded += AiMsgBox_Loaded;
            this.Closed += (s, e) => { CloseFormTimer.Stop(); if (messageInfo == this) messageInfo = null; };
        }

        private void AiMsgBox_Loaded(object sender, RoutedEventArgs e)
        {
            this.SetMsgInfo();
        }

        /// <summary>
        ///AiMsgBox UI 初始化
        /// </summary>
        public void InitializeComponent()
        {
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            this.MouseLeftButtonDown += Window_MouseLeftButtonDown;

            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            AutoClose = false;
             CloseFormTimer.Interval =new TimeSpan(0,0, 0,5);
            CloseFormTimer.Tick += CloseFormTimer_Tick;
            CloseFormTimer.Stop();
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
        }

        public override void OnApplyTemplate()
        {
            // Any button missing from the template stays null, and every later use checks for
            // that.
            _btnYes = GetTemplateChild(YesButtonName) as Button;
            _btnNo = GetTemplateChild(NoButtonName) as Button;
            _btnOK = GetTemplateChild(OKButtonName) as Button;
            _btnCancel = GetTemplateChild(CancelButtonName) as Button;
            // ImportReplaceCancel labels Yes and No as "append" and "overwrite". CoverCancel
            // labels them "overwrite" and "cancel". Every other type uses plain "yes" and "no".
            if (_msgButton == MsgButton.ImportReplaceCancel)
            {
                if (_btnYes != null)
                {
                    _btnYes.Content = "追加";
                }
                if (_btnNo != null)
                {
                    _btnNo.Content = "覆盖";
                }
            }
            else if (_msgButton == MsgButton.CoverCancel)
            {
                if (_btnYes != null)
                {
                    _btnYes.Content = "覆盖";
                }
                if (_btnNo != null)
                {
                    _btnNo.Content = "取消";
                }
            }
            else
            {
                if (_btnYes != null)
                {
                    _btnYes.Content = "是";
                }
                if (_btnNo != null)
                {
                    _btnNo.Content = "否";
                } 
            }

            if (_btnYes != null)
            {
                _btnYes.Click += _btnYes_Click;
            }
            if (_btnNo != null)
            {
                _btnNo.Click += _btnNo_Click;
            }
            if (_btnOK != null)
            {
                _btnOK.Click += _btnOK_Click;
            }
            if (_btnCancel != null)
            {
                _btnCancel.Click += _btnCancel_Click;
            }
        }

        void _btnCancel_Click(object sender, RoutedEventArgs e)
        {
            MsgResult = MsgResult.Cancel;
            // Nulling the shared instance before Close means a GetInstance call made from a Closed
            // handler already gets a new box.
            messageInfo = null;
            Close();
        }

        void _btnOK_Click(object sender, RoutedEventArgs e)
        {
            MsgResult = MsgResult.OK;
            messageInfo = null;
            Close();
        }

        void _btnNo_Click(object sender, RoutedEventArgs e)
        {
            MsgResult = MsgResult.No;
            messageInfo = null;
            Close();
        }

        void _btnYes_Click(object sender, RoutedEventArgs e)
        {
            // Only CoverCancel maps the Yes button to Cover. For ImportReplaceCancel, the "append"
            // button still returns Yes and the "overwrite" button returns No.
            if (_msgButton == MsgButton.CoverCancel)
            {
                MsgResult = MsgResult.Cover;
            }
            else
            {
                MsgResult = MsgResult.Yes;
            }
            messageInfo = null;
            Close();
        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove throws unless the left button is down, so the state is checked first.
            if (Mouse.LeftButton == MouseButtonState.Pressed)
                DragMove();
           
        }

        private void CloseFormTimer_Tick(object sender, EventArgs e)
        {
            // The timer is stopped before closing, so the tick runs at most once per showing.
            this.CloseFormTimer.Stop();
            messageInfo = null;
            Close();
        }
        /// <summary>
        /// 按钮类型
        /// </summary>
        public MsgButton MsgButtonType {
            get { return this._msgButton; }
            set { this._msgButton = value; }
        }
        /// <summary>
        /// 获取消息按钮控制器
        /// </summary>
        private void SetMsgInfo()
        {
            // Runs on Loaded, after the template supplied the button fields. Hidden keeps a hidden
            // button's layout space, unlike Collapsed, so the visible buttons keep their
            // positions.
            CloseFormTimer.Stop();
            switch (this.MsgButtonType)
            {
               case MsgButton.YesNoCancel:
                case MsgButton.ImportReplaceCancel:
                    if (_btnOK != null)
                    {
                        this._btnOK.Visibility = Visibility.Hidden;
                    }
                    if (this._btnYes != null)
                    {
                        this._btnYes.Visibility = Visibility.Visible;
                    }
                    if (this._btnNo != null)
                    {
                        this._btnNo.Visibility = Visibility.Visible;
                    }
                    if (_btnCancel != null)
                    {
                        this._btnCancel.Visibility = Visibility.Visible;
                    }
                    // This and every branch except OkCancel force AutoClose off, so the timer can
                    // start only for OkCancel with AutoClose set to true beforehand.
                    AutoClose = false;
                    break;
                case MsgButton.YesNo:
                case MsgButton.CoverCancel:
                    if (this._btnYes != null)
                    {
                        this._btnYes.Visibility = Visibility.Visible;
                    }
                    if (this._btnNo != null)
                    {
                        this._btnNo.Visibility = Visibility.Visible;
                    }
                    if (_btnOK != null)
                    {
                        this._btnOK.Visibility = Visibility.Hidden;
                    }
                    if (_btnCancel != null)
                    {
                        this._btnCancel.Visibility = Visibility.Hidden;
                    }

                    AutoClose = false;
                    break;
                // Leaves AutoClose as the caller set it. With AutoClose true, the box closes
                // itself after five seconds and MsgResult keeps whatever value it had.
                case MsgButton.OkCancel:
                    if (this._btnYes != null)
                    {
                        this._btnYes.Visibility = Visibility.Hidden;
                    }
                    if (this._btnNo != null)
                    {
                        this._btnNo.Visibility = Visibility.Hidden;
                    }
                    if (_btnOK != null)
                    {
                        this._btnOK.Visibility = Visibility.Visible;
                    }
                    if (_btnCancel != null)
                    {
                        this._btnCancel.Visibility = Visibility.Visible;
                    }
                    break;
                default:
                    // Covers OK and any other type not listed above, showing only the OK button.
                    if (this._btnYes != null)
                    {
                        this._btnYes.Visibility = Visibility.Hidden;
                    }
                    if (this._btnNo != null)
                    {
                        this._btnNo.Visibility = Visibility.Hidden;
                    }
                    if (_btnOK != null)
                    {
                        this._btnOK.Visibility = Visibility.Visible;
                    }
                    if (_btnCancel != null)
                    {
                        this._btnCancel.Visibility = Visibility.Hidden;
                    }
                    AutoClose = false;
                    break;
            }

            AiTextBlock AiInfo = new AiTextBlock();
            if (!String.IsNullOrEmpty(this.MsgContent) && this.MsgContent.Contains("\r\n"))
            {
                // Splitting on CRLF with empty entries removed drops blank lines. For example,
                // "A\r\n\r\nB" becomes "A", a newline, then "B". Text with no CRLF is used
                // unchanged.
                string[] s = this.MsgContent.Split(new string[]{ "\r\n"}, StringSplitOptions.RemoveEmptyEntries);
                for (int i = 0; i < s.Length; i++)
                {
                    AiInfo.Text += s[i];
                    if (i < s.Length-1)
                    {
                        AiInfo.Text += Environment.NewLine;
                    }
                }
            }
            else
            {
                AiInfo.Text = this.MsgContent;
            }
            AiInfo.TextAlignment = TextAlignment.Center;
            AiInfo.FontSize = 24;
            AiInfo.HorizontalAlignment = HorizontalAlignment.Center;
            AiInfo.VerticalAlignment = VerticalAlignment.Center;

            // In PrepareMode, a dark foreground is added, and the font family is a comma list that
            // WPF tries in order until one is installed.
            if (ShowMode == ShowModes.PrepareMode)
            {
                AiInfo.FontSize = 24;
                AiInfo.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#333"));
                AiInfo.FontFamily = new FontFamily("微软微黑,雅黑,Microsoft Yahei,Yahei,宋体,Segoe UI,Segoe UI Light");
            }

            // Replaces whatever Content the window had, so the message text is the only content
            // after loading.
            this.Content = AiInfo;
            if (AutoClose)
            {
                CloseFormTimer.Start();
            }
        }
    }
}
