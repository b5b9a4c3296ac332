/*
 * Counts, in one static number shared by every instance, how many of these windows exist. Each
 * constructor adds one and each Closed event subtracts one. Callers can also subtract one while
 * the window is visible. For example, two new windows give 2, and closing one gives 1.
 */
using ZensaLix.Utils;
using System.Windows;

namespace ZensaLix.UIResources.Controls
{
    /// <summary>
    /// 需要保留主程度到前台的基础窗口
    /// </summary>
    public class AiNeedActivePopWinBase : Window
    {
        /// <summary>
        /// 需要激活才能隐藏
        /// </summary>
        private static int _needActive;

        private bool _decremented;

        /// <summary>
        /// 需要动态的数量
        /// </summary>
        public static int NeedActive

        {
            get { return _needActive; }
            private set { _needActive = value; }
        }

        /// <summary>
        /// 需要保留源的方法
        /// </summary>
        public void NeedActiveDecrement()
        {
            // Only a visible window decrements, and only once. A window that later closes is not
            // decremented again by its Closed handler.
            if (this.Visibility == Visibility.Visible && !_decremented)
            {
                _decremented = true;
                NeedActive--;
            }
        }

        /// <summary>
        /// 需要激活的窗口基础
        /// </summary>
        public AiNeedActivePopWinBase()
        {
            NeedActive++;
            this.Closed += AiPopWin_Closed;
        }

        private void AiPopWin_Closed(object sender, System.EventArgs e)
        {
            // The handler removes itself, so each window's close is counted once.
            this.Closed -= AiPopWin_Closed;
            if (!_decremented)
            {
                _decremented = true;
                NeedActive--;
            }
        }
    }
}
