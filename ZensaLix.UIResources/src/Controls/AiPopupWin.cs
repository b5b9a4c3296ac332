/*
 * Opens an AiPopWin through static calls and keeps only the most recent one in a shared field.
 * Each Show overload builds the window from its arguments, hooks Closed, then shows it modeless
 * or, by default, modal, in which case the call blocks until the window closes. Close acts on that
 * field, and the Closed handler clears the content, unhooks the handlers and resets the field to
 * null.
 */
using System;
using System.Windows;
using ZensaLix.UIResources.Enums;
namespace ZensaLix.UIResources.Controls
{
    public static class AiPopupWin
    {
        /// <summary>
        /// A second Show before the first popup closes replaces this reference, so Close then
        /// reaches only the newer window.
        /// </summary>
        static AiPopWin _win = null;

        public static void Close() 
        {
            if(_win != null)
            {
                _win.Close();
            }
        }

        /// <summary>
        /// Passes a zero size, so AiPopWin applies its 200 by 100 minimum; only this overload
        /// routes the window's OnBeforeClose to BeforeClose.
        /// </summary>
        public static void Show(Window owner, object content, string title = "", ModelStatus showMode = ModelStatus.Model, bool showTitleBar = true, bool showBottomBar = true, bool canResize = true, bool canSetPosition = false)
        {
            var thickness = new Thickness(0, 0, 0, 0);
            var size = new Size(0, 0);

            if (!showTitleBar)
            {
                thickness = new Thickness(0);
            }

            _win = new AiPopWin(owner, content, size, thickness, title, showTitleBar, showBottomBar, canResize, canSetPosition);
            _win.OnBeforeClose += _win_OnBeforeClose;
            _win.Closed += _win_Closed;

            if (showMode == ModelStatus.Modeless)
            {
                _win.Show();
            }
            else
            {
                _win.ShowDialog();
            }
        }

        /// <summary>
        /// Runs before a popup from the first Show overload closes, but it gets no cancel
        /// arguments, so it cannot keep the window open.
        /// </summary>
        public static Action BeforeClose { get; set; }

        static void _win_OnBeforeClose(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (BeforeClose != null)
            {
                BeforeClose();
            }
        }

        public static void Show(Window owner, object content, Thickness contentMargin, string title = "", ModelStatus showMode = ModelStatus.Model, bool showTitleBar = true, bool showBottomBar = true, bool canResize = true, bool canSetPosition = false)
        {
            var size = new Size(0, 0);

            _win = new AiPopWin(owner, content, size, contentMargin, title, showTitleBar, showBottomBar, canResize, canSetPosition);
            _win.Closed += _win_Closed;

            if (showMode == ModelStatus.Modeless)
            {
                _win.Show();
            }
            else
            {
                _win.ShowDialog();
            }
        }

        /// <summary>
        /// A width or height below 1 in minSize still falls back to AiPopWin's defaults.
        /// </summary>
        public static void Show(Window owner, object content, Size minSize, Thickness contentMargin, string title = "",
            ModelStatus showMode = ModelStatus.Model, bool showTitleBar = true, bool showBottomBar = true, bool canResize = true, bool canSetPosition = false)
        {
            _win = new AiPopWin(owner, content, minSize, contentMargin, title, showTitleBar, showBottomBar, canResize, canSetPosition);
            _win.Closed += _win_Closed;

            if (showMode == ModelStatus.Modeless)
            {
                _win.Show();
            }
            else
            {
                _win.ShowDialog();
            }
        }

        static void _win_Closed(object sender, EventArgs e)
        {
            var win = sender as AiPopWin;
            if(win != null)
            {
                win.Content = null;

                win.OnBeforeClose -= _win_OnBeforeClose;
                win.Closed -= _win_Closed;

                if (_win == win)
                {
                    _win = null;
                }
            }
        }
    }
}
