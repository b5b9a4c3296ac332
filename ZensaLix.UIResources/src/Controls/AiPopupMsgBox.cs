/*
 * A short message that pops up in the middle of the screen without taking the focus and closes
 * itself after three seconds.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using ZensaLix.UIResources.Enums;

namespace ZensaLix.UIResources.Controls
{
    public static class AiPopupMsgBox
    {
        public static void Show(string text, string caption, MessageImage messageImage)
        {
            // The window is shown modelessly and no reference is kept, so the caller gets control
            // back at once and only the timer closes it.
            new PopInfo(text, caption).Show();
        }

        private class PopInfo : Window
        {
            public PopInfo(string text, string caption)
            {
                WindowStyle = WindowStyle.None;
                ResizeMode = ResizeMode.NoResize;
                SizeToContent = SizeToContent.WidthAndHeight;
                WindowStartupLocation = WindowStartupLocation.CenterScreen;
                ShowInTaskbar = false;
                // Not activating the window keeps keyboard focus where it was, and Topmost keeps
                // the message above other windows.
                ShowActivated = false;
                Topmost = true;
                var panel = new StackPanel { Margin = new Thickness(20) };
                // The bold caption line is added only when a caption is given; the text line is
                // always added.
                if (!string.IsNullOrEmpty(caption))
                    panel.Children.Add(new TextBlock { Text = caption, FontWeight = FontWeights.Bold });
                panel.Children.Add(new TextBlock { Text = text, FontSize = 16 });
                Content = panel;
                // A DispatcherTimer ticks on the thread that created it, here the window's own
                // thread, so Close can be called straight from Tick. Stopping first keeps the
                // timer from ticking again after the window is closed.
                var timer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(3) };
                timer.Tick += (s, e) =>
                {
                    timer.Stop();
                    Close();
                };
                timer.Start();
            }
        }
    }
}
