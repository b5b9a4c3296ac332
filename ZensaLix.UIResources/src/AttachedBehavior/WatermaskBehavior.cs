/*
 * Shows placeholder text over a control while it is empty by adding and removing an adorner that
 * draws the text. Setting the Watermask attached property hooks Loaded on any control. For a
 * TextBox or ComboBox it also hooks LostFocus to show the banner, GotFocus to remove it, and
 * IsVisibleChanged to do either, and TextChanged removes it once text arrives. The other handlers
 * act only while ShouldShowCueBanner says the control is empty. Watermask, FontSize and Foreground
 * are read when an adorner is created, so later changes affect only later showings.
 */
using ZensaLix.UIResources.Controls;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Media;

namespace ZensaLix.UIResources.AttachedBehavior
{
    public static class WatermaskBehavior
    {
        public static readonly DependencyProperty WatermaskProperty =
            DependencyProperty.RegisterAttached("Watermask",
            typeof(string),
            typeof(WatermaskBehavior),
            new PropertyMetadata("", WatermaskPropertyChanged));

        public static string GetWatermask(DependencyObject obj)
        {
            return (string)obj.GetValue(WatermaskProperty);
        }

        public static void SetWatermask(DependencyObject obj, string value)
        {
            obj.SetValue(WatermaskProperty, value);
        }
        private static void WatermaskPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The target must be a Control; setting Watermask on any other element makes this cast
            // throw InvalidCastException.
            var control = (Control)d;
            control.Loaded -= Control_Loaded;
            control.Loaded += Control_Loaded;

            // Other controls get only the Loaded hook, so focus and visibility changes never
            // remove their banner.
            if (d is ComboBox || d is TextBox)
            {
                control.GotFocus -= Control_GotFocus;
                control.GotFocus += Control_GotFocus;
                // LostFocus reuses the Loaded handler, so leaving an empty box puts the banner
                // back.
                control.LostFocus -= Control_Loaded;
                control.LostFocus += Control_Loaded;
                control.IsVisibleChanged -= Control_IsVisibleChanged;
                control.IsVisibleChanged += Control_IsVisibleChanged;
                control.RemoveHandler(TextBoxBase.TextChangedEvent, new TextChangedEventHandler(Control_TextChanged));
                control.AddHandler(TextBoxBase.TextChangedEvent, new TextChangedEventHandler(Control_TextChanged));
            }
        }

        public static readonly DependencyProperty FontSizeProperty =
            DependencyProperty.RegisterAttached("FontSize",
                typeof(double),
                typeof(WatermaskBehavior),
                new PropertyMetadata((double)22));

        public static double GetFontSize(DependencyObject obj)
        {
            return (double)obj.GetValue(FontSizeProperty);
        }

        public static void SetFontSize(DependencyObject obj, double value)
        {
            obj.SetValue(FontSizeProperty, value);
        }

        /// <summary>
        /// The default brush is parsed once from a colour string, and that one instance is the
        /// default for every element.
        /// </summary>
        public static readonly DependencyProperty ForegroundProperty =
            DependencyProperty.RegisterAttached("Foreground",
                typeof(Brush),
                typeof(WatermaskBehavior),
                new PropertyMetadata(new SolidColorBrush((Color)ColorConverter.ConvertFromString("#bbb"))));

        public static Brush GetForeground(DependencyObject obj)
        {
            return (Brush)obj.GetValue(ForegroundProperty);
        }

        public static void SetForeground(DependencyObject obj, Brush value)
        {
            obj.SetValue(ForegroundProperty, value);
        }

        private static void Control_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var control = (Control)sender;

            if (control == null)
                return;

            if (!ShouldShowCueBanner(control))
                return;

            // Only an empty control gets here: becoming visible adds a banner and becoming hidden
            // removes it.
            if (control.IsVisible)
                ShowWatermask(control);
            else
                RemoveWatermask(control);
        }

        private static void Control_TextChanged(object sender, TextChangedEventArgs e)
        {
            var control = (Control)sender;

            if (!ShouldShowCueBanner(control))
                RemoveWatermask(control);
        }

        private static void Control_GotFocus(object sender, RoutedEventArgs e)
        {
            var control = (Control)sender;

            if (ShouldShowCueBanner(control))
                RemoveWatermask(control);
        }

        private static void Control_Loaded(object sender, RoutedEventArgs e)
        {
            var control = (Control)sender;

            if (ShouldShowCueBanner(control))
                ShowWatermask(control);
        }

        /// <summary>
        /// Removes every WatermaskAdorner on the control, which also clears extras left by repeated
        /// ShowWatermask calls.
        /// </summary>
        private static void RemoveWatermask(UIElement control)
        {
            var layer = AdornerLayer.GetAdornerLayer(control);

            if (layer == null)
            {
                return;
            }

            var adorners = layer.GetAdorners(control);

            if (adorners == null)
            {
                return;
            }

            foreach (var adorner in adorners)
            {
                if (adorner is WatermaskAdorner)
                {
                    adorner.Visibility = Visibility.Hidden;
                    layer.Remove(adorner);
                }
            }
        }

        /// <summary>
        /// Adds a fresh adorner on each call without checking for one already present, and does
        /// nothing when the control has no AdornerDecorator ancestor to supply a layer.
        /// </summary>
        private static void ShowWatermask(Control control)
        {
            var layer = AdornerLayer.GetAdornerLayer(control);

            if (layer == null)
                return;
            var watermaskAdorner = new WatermaskAdorner(control, GetWatermask(control), GetFontSize(control), GetForeground(control));

            layer.Add(watermaskAdorner);
        }

        /// <summary>
        /// Controls with no known text property always qualify. For a ComboBox or TextBoxBase, the
        /// check passes only when the text equals the empty string: Text "" gives true, "abc" gives
        /// false.
        /// </summary>
        private static bool ShouldShowCueBanner(Control c)
        {
            var wmProperty = GetDependencyProperty(c);

            if (wmProperty == null)
                return true;
            return c.GetValue(wmProperty).Equals("");
        }

        private static DependencyProperty GetDependencyProperty(Control control)
        {
            if (control is ComboBox)
                return ComboBox.TextProperty;

            if (control is TextBoxBase)
                return TextBox.TextProperty;

            return null;
        }
    }

    /// <summary>
    /// Draws the placeholder as a single ContentPresenter child sized to the adorned control.
    /// </summary>
    internal class WatermaskAdorner : Adorner
    {
        private readonly ContentPresenter contentPresenter;
        public WatermaskAdorner(Control adornedElement, string cueBanner, double fontSize, Brush foreground)
            : base(adornedElement)
        {
            var textBlock = new AiTextBlock { Text = cueBanner, FontSize = fontSize };
            // This element is outside any tree, so the lookup reaches only application and system
            // resources, and a missing key gives null.
            FrameworkElement resourceFinder = new FrameworkElement();
            var HeaderFontFamily = resourceFinder.TryFindResource("HeaderFontFamily") as FontFamily;
            textBlock.FontFamily = HeaderFontFamily;
            textBlock.Foreground = foreground;
            textBlock.VerticalAlignment = VerticalAlignment.Center;
            textBlock.HorizontalAlignment = HorizontalAlignment.Left;
            // Turning off hit testing lets clicks pass through the banner to the control beneath.
            IsHitTestVisible = false;

            contentPresenter = new ContentPresenter();
            contentPresenter.Content = textBlock;
            // Indenting by the control's left padding lines the banner up with its content; with
            // Padding.Left 4, the text starts 4 units in.
            contentPresenter.Margin = new Thickness(adornedElement.Padding.Left, 0, 0, 0);
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);
        }
        private Control Control
        {
            get { return (Control)AdornedElement; }
        }


        protected override Visual GetVisualChild(int index)
        {
            return contentPresenter;
        }

        protected override int VisualChildrenCount
        {
            get
            {
                return 1;
            }
        }
        /// <summary>
        /// The constraint is ignored in favour of the control's rendered size, so the banner area
        /// covers the whole control.
        /// </summary>
        protected override Size MeasureOverride(Size constraint)
        {
            contentPresenter.Measure(Control.RenderSize);
            return Control.RenderSize;
        }
        protected override Size ArrangeOverride(Size finalSize)
        {
            // The presenter fills the arranged area, and the text block's centre and left
            // alignment then place the text.
            contentPresenter.Arrange(new Rect(finalSize));
            return finalSize;
        }

    }
}
