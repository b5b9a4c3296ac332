/*
 * The two login user kinds; Sorter is the default value 0.
 */
namespace ZensaLix.BusinessFramework.Models
{
    public enum LoginUserType
    {
        Sorter,
        Supplier
    }
}
