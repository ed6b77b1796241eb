/*
 * Orders objects by a public instance property that is looked up by name on each object's runtime
 * type, so objects of different types can be compared as long as each has the property;
 * Comparer.Default does the comparison.
 */
using System;
using System.Collections;
using System.Reflection;

namespace Belveren.Platform.Util.Comparers
{
    public enum PropertyComparerDirection
    {
        Ascending,
        Descending
    }

    /// <summary>Compares objects by the value of a named property, read from each object's own type.</summary>
    public class ReflectingPropertyComparer : IComparer
    {
        private readonly string propertyName;
        private readonly PropertyComparerDirection direction;

        public ReflectingPropertyComparer(string propertyName, PropertyComparerDirection direction)
        {
            this.propertyName = propertyName;
            this.direction = direction;
        }

        public int Compare(object x, object y)
        {
            int result = Comparer.Default.Compare(Value(x), Value(y));
            // Descending just negates the ascending result.
            return direction == PropertyComparerDirection.Ascending ? result : -result;
        }

        private object Value(object item)
        {
            // A null item gives a null value, which Comparer.Default puts before any non-null one.
            if (item == null) return null;
            PropertyInfo property = item.GetType().GetProperty(propertyName, BindingFlags.Instance | BindingFlags.Public);
            if (property == null)
                throw new ArgumentException(item.GetType().Name + " has no property " + propertyName + ".");
            object value = property.GetValue(item, null);
            // Strings are lowercased, so "ABC" and "abc" compare as equal.
            return value is string ? ((string)value).ToLowerInvariant() : value;
        }
    }
}
