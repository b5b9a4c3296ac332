/*
 * Carries no data; raising an event with this type is itself the whole signal.
 */
using ZensaLix.AiMVVM.Model;
using System;

namespace ZensaLix.Models.LocalModels.Transfer
{
    public class CommodityListLoadedArgs : EventArgs
    {
    }
}
