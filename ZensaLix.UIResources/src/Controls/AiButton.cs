/*
 * A button whose Text, whenever set, becomes its content, even when the same text is set again
 * after the content was changed directly. The shape, brush and shortcut settings the views give
 * it are kept as dependency properties for styles to use.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace ZensaLix.UIResources.Controls
{
    public class AiButton : Button
    {
        /// <summary>
        /// The change callback copies each new Text into Content, so a binding or style setter that
        /// changes Text also changes what the button shows. WPF calls the callback only when the
        /// stored value really changes.
        /// </summary>
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register("Text", typeof(string), typeof(AiButton),
            new PropertyMetadata(null, (d, e) => ((AiButton)d).Content = e.NewValue));

        /// <summary>
        /// 按钮文字
        /// </summary>
        public string Text
        {
            // Reads null until Text is set, because the registered default is null.
            get { return (string)GetValue(TextProperty); }
            // SetValue alone would leave Content alone when the value equals the stored one. For
            // example, Text is "OK", Content is then replaced with an icon, and Text = "OK" is set
            // again. So the setter writes Content itself. When the value does change, the callback
            // and this line write the same value.
            set { SetValue(TextProperty, value); Content = value; }
        }

        /// <summary>
        /// ButtonShape and the brush properties below have no metadata, so they start as null and
        /// nothing in this class reads them. Templates and styles reach them by their registered
        /// names.
        /// </summary>
        public static readonly DependencyProperty ButtonShapeProperty = DependencyProperty.Register("ButtonShape", typeof(string), typeof(AiButton));

        public string ButtonShape
        {
            get { return (string)GetValue(ButtonShapeProperty); }
            set { SetValue(ButtonShapeProperty, value); }
        }

        public static readonly DependencyProperty ExtraBackgroundProperty = DependencyProperty.Register("ExtraBackground", typeof(Brush), typeof(AiButton));

        public Brush ExtraBackground
        {
            get { return (Brush)GetValue(ExtraBackgroundProperty); }
            set { SetValue(ExtraBackgroundProperty, value); }
        }

        /// <summary>
        /// The registered name is spelled ExtraDisablBrush, and XAML and bindings must use that
        /// exact spelling.
        /// </summary>
        public static readonly DependencyProperty ExtraDisablBrushProperty = DependencyProperty.Register("ExtraDisablBrush", typeof(Brush), typeof(AiButton));

        public Brush ExtraDisablBrush
        {
            get { return (Brush)GetValue(ExtraDisablBrushProperty); }
            set { SetValue(ExtraDisablBrushProperty, value); }
        }

        public static readonly DependencyProperty ExtraGlowBrushProperty = DependencyProperty.Register("ExtraGlowBrush", typeof(Brush), typeof(AiButton));

        public Brush ExtraGlowBrush
        {
            get { return (Brush)GetValue(ExtraGlowBrushProperty); }
            set { SetValue(ExtraGlowBrushProperty, value); }
        }

        /// <summary>
        /// The MouseDown and MouseOver brushes are plain values; nothing here switches between them
        /// on mouse state, so a template's triggers must do that.
        /// </summary>
        public static readonly DependencyProperty ExtraMouseDownBackgroundProperty = DependencyProperty.Register("ExtraMouseDownBackground", typeof(Brush), typeof(AiButton));

        public Brush ExtraMouseDownBackground
        {
            get { return (Brush)GetValue(ExtraMouseDownBackgroundProperty); }
            set { SetValue(ExtraMouseDownBackgroundProperty, value); }
        }

        public static readonly DependencyProperty ExtraMouseDownBrushProperty = DependencyProperty.Register("ExtraMouseDownBrush", typeof(Brush), typeof(AiButton));

        public Brush ExtraMouseDownBrush
        {
            get { return (Brush)GetValue(ExtraMouseDownBrushProperty); }
            set { SetValue(ExtraMouseDownBrushProperty, value); }
        }

        public static readonly DependencyProperty ExtraMouseOverBackgroundProperty = DependencyProperty.Register("ExtraMouseOverBackground", typeof(Brush), typeof(AiButton));

        public Brush ExtraMouseOverBackground
        {
            get { return (Brush)GetValue(ExtraMouseOverBackgroundProperty); }
            set { SetValue(ExtraMouseOverBackgroundProperty, value); }
        }

        public static readonly DependencyProperty ExtraMouseOverBrushProperty = DependencyProperty.Register("ExtraMouseOverBrush", typeof(Brush), typeof(AiButton));

        public Brush ExtraMouseOverBrush
        {
            get { return (Brush)GetValue(ExtraMouseOverBrushProperty); }
            set { SetValue(ExtraMouseOverBrushProperty, value); }
        }

        public static readonly DependencyProperty ExtraNormalBrushProperty = DependencyProperty.Register("ExtraNormalBrush", typeof(Brush), typeof(AiButton));

        public Brush ExtraNormalBrush
        {
            get { return (Brush)GetValue(ExtraNormalBrushProperty); }
            set { SetValue(ExtraNormalBrushProperty, value); }
        }

        /// <summary>
        /// Color is a value type with no metadata given, so until a style or view sets it, it holds
        /// the default Color with all channels zero, which is fully transparent.
        /// </summary>
        public static readonly DependencyProperty MouseOverGlowColorProperty = DependencyProperty.Register("MouseOverGlowColor", typeof(Color), typeof(AiButton));

        public Color MouseOverGlowColor
        {
            get { return (Color)GetValue(MouseOverGlowColorProperty); }
            set { SetValue(MouseOverGlowColorProperty, value); }
        }

        /// <summary>
        /// Registered under the lower-case name "shortcutKey". It is only a string, and this class
        /// does not turn it into an input binding.
        /// </summary>
        public static readonly DependencyProperty shortcutKeyProperty = DependencyProperty.Register("shortcutKey", typeof(string), typeof(AiButton));

        public string shortcutKey
        {
            get { return (string)GetValue(shortcutKeyProperty); }
            set { SetValue(shortcutKeyProperty, value); }
        }
    }
}
