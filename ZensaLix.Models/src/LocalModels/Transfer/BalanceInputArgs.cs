/*
 * Carries one weight reading, its original value and an input type, MockKeyboard or Com. ToString
 * prints the type and both weights but leaves out ShowUnit.
 */
using ZensaLix.AiMVVM.Model;
using System;

namespace ZensaLix.Models.LocalModels.Transfer
{
    public class BalanceInputArgs : EventArgs
    {
        public BalanceInputType Type { get; set; }
        public string Weight { get; set; }
        public string OriginalWeight { get; set; }
        public override string ToString()
        {
            return $"模式:{Type},重量:{Weight},原始重量:{OriginalWeight}";
        }

        public string ShowUnit { get; set; }

        public enum BalanceInputType
        {
            MockKeyboard = 1,
            Com = 2
        }
    }
}
