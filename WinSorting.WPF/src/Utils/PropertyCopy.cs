/*
 * Two entry points forward to PropertyCopier<TSource, TTarget>: one fills an existing target, the
 * other returns a new TTarget, which therefore needs a parameterless constructor.
 */
namespace WinSorting.WPF.Utils
{
    public static class PropertyCopy
    {
        public static void Copy<TSource, TTarget>(TSource source, TTarget target)
            where TSource : class
            where TTarget : class
        {
            PropertyCopier<TSource, TTarget>.Copy(source, target);
        }
    }

    public static class PropertyCopy<TTarget>
        where TTarget : class, new()
    {
        public static TTarget CopyFrom<TSource>(TSource source)
            where TSource : class
        {
            return PropertyCopier<TSource, TTarget>.Copy(source);
        }
    }
}
