/*
 * Keeps a PasswordBox's Password and a bindable attached string property in step in both
 * directions. Setting BoundPassword runs OnBoundPasswordChanged, which writes the value into the
 * box. Typing in the box runs HandlePasswordChanged, which writes the text back into
 * BoundPassword. A private per-box UpdatingPassword flag marks writes that come from the box
 * itself, so the change callback does not assign the same text back to the box.
 */
using System.Windows;
using System.Windows.Controls;

namespace WinSorting.WPF
{
    public class PasswordBoxAssist
    {
        public static string GetBoundPassword(DependencyObject dp)
        {
            return (string)dp.GetValue(BoundPassword);
        }
        public static void SetBoundPassword(DependencyObject dp, string value)
        {
            dp.SetValue(BoundPassword, value);
        }



        /// <summary>
        /// Defaults to null, so the callback, which attaches the PasswordChanged handler, runs as
        /// soon as a binding supplies a string, even an empty one.
        /// </summary>
        public static readonly DependencyProperty BoundPassword =
            DependencyProperty.RegisterAttached(
                "BoundPassword",
                typeof(string),
                typeof(PasswordBoxAssist),
                new PropertyMetadata(null, OnBoundPasswordChanged));

        private static readonly DependencyProperty UpdatingPassword =
            DependencyProperty.RegisterAttached(
                "UpdatingPassword",
                typeof(bool),
                typeof(PasswordBoxAssist),
                new PropertyMetadata(false));


        private static bool GetUpdatingPassword(DependencyObject dp)
        {
            return (bool)dp.GetValue(UpdatingPassword);
        }
        private static void SetUpdatingPassword(DependencyObject dp, bool value)
        {
            dp.SetValue(UpdatingPassword, value);
        }

        private static void OnBoundPasswordChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Attached to anything that is not a PasswordBox, the property is stored but has no
            // effect.
            PasswordBox box = d as PasswordBox;
            if (box == null)
                return;
            // Removing before adding keeps exactly one PasswordChanged subscription, however many
            // times the callback runs.
            box.PasswordChanged -= HandlePasswordChanged;
            string newPassword = (string)e.NewValue;
            // True only while HandlePasswordChanged is writing the box's own text back.
            if (!GetUpdatingPassword(box))
            {
                box.Password = newPassword;
            }
            box.PasswordChanged += HandlePasswordChanged;
        }

        private static void HandlePasswordChanged(object sender, RoutedEventArgs e)
        {
            PasswordBox box = sender as PasswordBox;
            // The flag is raised around the write so the change callback it triggers skips setting
            // Password.
            SetUpdatingPassword(box, true);
            SetBoundPassword(box, box.Password);
            SetUpdatingPassword(box, false);
        }
    }
}
