/*
 * Amount precision levels, valued 0 to 2 as named, and rounding modes numbered from 1.
 */
using ZensaLix.Utils;

namespace ZensaLix.BusinessFramework.Models
{
    public enum Precision
    {
        None = 0,
        One = 1,
        Two = 2
    }
    public enum RoundType
    {
        NegativeInfinity = 1,
        AwayFromZero = 2,
    }
}
