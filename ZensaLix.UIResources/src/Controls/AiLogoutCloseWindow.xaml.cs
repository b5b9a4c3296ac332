/*
 * A popup window whose Logout closes it, with a settable IsClosePrompt flag that callers can read
 * and write.
 */
namespace ZensaLix.UIResources.Controls
{
    public class AiLogoutCloseWindow : AiPopWin
    {
     
        public AiLogoutCloseWindow()
        {
            
        }
        
       /// <summary>
        /// 是否需要确认弹窗
       /// </summary>
       public bool IsClosePrompt { get; set; }

        /// <summary>
        /// 退出POS机
        /// </summary>
        public void Logout()
        {
            Close();
        }
    }
}
