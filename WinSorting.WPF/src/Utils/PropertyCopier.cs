/*
 * Copies the values of the source's readable properties into the target's writable properties of
 * the same name and a compatible type; other properties are left as they are.
 */
using System.Linq;
using System.Reflection;

namespace WinSorting.WPF.Utils
{
    public static class PropertyCopier<TSource, TTarget>
        where TSource : class
        where TTarget : class
    {
        public static void Copy(TSource source, TTarget target)
        {
            foreach (var sourceProperty in typeof(TSource).GetProperties(BindingFlags.Public | BindingFlags.Instance).Where(p => p.CanRead && p.GetIndexParameters().Length == 0))
            {
                var targetProperty = typeof(TTarget).GetProperty(sourceProperty.Name, BindingFlags.Public | BindingFlags.Instance);
                if (targetProperty != null && targetProperty.CanWrite && targetProperty.PropertyType.IsAssignableFrom(sourceProperty.PropertyType))
                    targetProperty.SetValue(target, sourceProperty.GetValue(source));
            }
        }

        public static TTarget Copy(TSource source)
        {
            var target = (TTarget)System.Activator.CreateInstance(typeof(TTarget));
            Copy(source, target);
            return target;
        }
    }
}
