/*
 * Marks a window class with the screen index it should open on and its starting position on that
 * screen. The ScreenTypes constructor casts the enum to its integer and forwards to the index
 * constructor, so both forms fill Index and InScreen the same way. IngoreMinorScreenError has a
 * private setter that neither constructor assigns, so it stays false.
 */
using ZensaLix.UIResources.Enums.UI;
using System;

namespace ZensaLix.Models.Attributes.UI
{
    /// <summary>
    /// 多屏显示属性
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class MultipScreenAttribute : Attribute
    {
        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="type"></param>
        /// <param name="inScreen"></param>
        public MultipScreenAttribute(ScreenTypes type = ScreenTypes.DEFAULT, WindowStartupLocationInScreen inScreen = WindowStartupLocationInScreen.CenterScreen)
            : this((int)type, inScreen)
        { }

        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="index">屏索引</param>
        /// <param name="inScreen">位置</param>
        public MultipScreenAttribute(int index = 0, WindowStartupLocationInScreen inScreen = WindowStartupLocationInScreen.CenterScreen)
        {
            Index = index;
            InScreen = inScreen;
        }

        /// <summary>
        /// 屏幕位置
        /// </summary>
        public WindowStartupLocationInScreen InScreen { get; private set; }

        /// <summary>
        /// 屏索引
        /// </summary>
        public int Index { get; private set; }

        /// <summary>
        /// 忽略副屏异常
        /// </summary>
        public bool IngoreMinorScreenError { get; private set; }
    }
}
