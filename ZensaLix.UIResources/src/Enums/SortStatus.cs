/*
 * Four sort states, Unsort, Sorting, Sorted and NotSorted, pinned to values 0 to 3 so that stored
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
        Sorted = 2,
        /// <summary>
        /// 无法分拣
        /// </summary>
        NotSorted = 3
    }
}
