/*
 * Shows messages on the UI thread through DispatcherUtils: short popups go through AiPopupMsgBox,
 * and modal prompts go through one shared AiMsgBox instance. The shorter overloads fill in
 * defaults and funnel into one full overload each. The defaults are an empty caption, the
 * Information image, CancelConfirm buttons and no owner. The modal path picks an owner, fills in
 * the box and shows it as a dialog. It then saves the include-lacks choice through
 * LocalConfigService and returns the result the user chose.
 */
using System;
using System.Windows;
using System.Windows.Interop;
using ZensaLix.BusinessFramework.BaseBusiness;
using ZensaLix.UIResources.Controls;
using ZensaLix.UIResources.Enums;
using ZensaLix.Utils;

namespace ZensaLix.BusinessCommon.CommonService
{
    public static class MsgBoxService
    {
        public static void ShowPopupMsg(string popUpText)
        {
            ShowPopupMsg(popUpText, "", MessageImage.Information);
        }

        public static void ShowPopupMsg(string popUpText, string caption)
        {
            ShowPopupMsg(popUpText, caption, MessageImage.Information);
        }

        public static void ShowPopupMsg(string popUpText, string caption, MessageImage messageImage)
        {
            DispatcherUtils.Invoke(() => AiPopupMsgBox.Show(popUpText, caption, messageImage));
        }

        public static MsgResult ShowMsg(string content, string title = "", ShowModes showMode = ShowModes.ShowMsgMode)
        {
            return ShowMsg(content, MsgButton.OkCancel, null, title, showMode);
        }

        public static MsgResult ShowMsg(string content, MsgButton msgButton, string title = "", ShowModes showMode = ShowModes.ShowMsgMode)
        {
            return ShowMsg(content, msgButton, null, title, showMode);
        }

        public static MsgResult ShowMsg(string content, Window owner, string title = "",
            ShowModes showMode = ShowModes.ShowMsgMode)
        {
            return ShowMsg(content, MsgButton.OkCancel, owner, title, showMode);
        }

        public static MsgResult ShowMsg(string msgContent, MsgButton msgButton, Window owner, string title = "",
            ShowModes showMode = ShowModes.ShowMsgMode)
        {
            // Stays Cancel when the box is already visible or an exception is logged, because it
            // is only replaced after ShowDialog returns.
            MsgResult ret = MsgResult.Cancel;
            DispatcherUtils.Invoke(() =>
            {
                try
                {
                    AiMsgBox aimsbx = AiMsgBox.GetInstance();
                    aimsbx.Topmost = true;
                    // A visible box means a dialog is already open, so the new request is skipped
                    // instead of reusing the window.
                    if (aimsbx.Visibility != Visibility.Visible)
                    {
                        if (owner != null)
                        {
                            aimsbx.Owner = owner;
                        }
                        else
                        {
                            var activeWin = GetActvieWindow();
                            // The box is never made its own owner, which WPF rejects with an
                            // exception.
                            if (!Equals(activeWin, aimsbx))
                                aimsbx.Owner = activeWin;
                        }
                        aimsbx.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                        aimsbx.ShowMode = showMode;
                        // Lack mode also turns on the include-lacks option, whose saved value is
                        // loaded before the dialog and stored after it closes.
                        aimsbx.ShowIncludeLacks = showMode == ShowModes.ShowIncludeLacks;
                        aimsbx.MsgContent = msgContent;
                        aimsbx.MsgButtonType = msgButton;
                        aimsbx.Title = title;
                        aimsbx.IncludeLacks = LocalConfigService.ReadIncludeLacks();
                        aimsbx.ShowDialog();
                        LocalConfigService.UpdateIncludeLacks(aimsbx.IncludeLacks);
                        ret = aimsbx.MsgResult;
                    }
                }
                catch (Exception ex)
                {
                    Log.Write(Log.LogType.ERROR, ex, "", "");
                }
            });
            return ret;
        }

        /// <summary>
        /// Walks the application's windows and returns the one whose handle equals the Win32 active
        /// window. If that one is the popup info window, the window listed just before it is
        /// returned instead. For example, a popup third in the list (len 3) yields Windows[1]. A
        /// popup listed first, or no match at all, gives null.
        /// </summary>
        private static Window GetActvieWindow()
        {
            if (Application.Current.Windows.SyncRoot != null)
            {
                lock (Application.Current.Windows.SyncRoot)
                {
                    int len = 0;
                    foreach (var window in Application.Current.Windows)
                    {
                        len++;
                        var win = window as Window;
                        if (win != null && Win32Support.GetActiveWindow() == new WindowInteropHelper(win).Handle)
                        {
                            if (win.GetType().FullName.Equals("ZensaLix.UIResources.Controls.AiPopupMsgBox+PopInfo"))
                            {
                                if (len > 1)
                                {
                                    win = (Window)Application.Current.Windows[len - 2];
                                    return win;
                                }
                            }
                            else
                                return win;
                        }
                    }
                    return null;
                }
            }
            return null;
        }
    }
}
