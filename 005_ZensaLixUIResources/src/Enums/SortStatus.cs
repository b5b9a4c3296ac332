/*
 * Three sort states, Unsort, Sorting and Sorted, pinned to values 0, 1 and 2 so that stored
 * numbers keep their meaning.
 */
namespace ZensaLix.UIResources.Enums
{
    public enum SortStatus
    {
        /// <summary>
        /// æœªæŽ’åº
        /// </summary>
        Unsort = 0,
        /// <summary>
        /// æŽ’åº
        /// </summary>
        Sorting = 1,
        /// <summary>
        /// åŽ‹æŠ‘
        /// </summary>
        Sorted = 2
    }
}
