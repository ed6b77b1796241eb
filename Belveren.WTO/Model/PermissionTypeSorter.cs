/*
 * Orders PermissionType objects by Name using culture-sensitive string comparison; any other
 * argument type fails the cast and throws.
 */
using System;
using System.Collections;

namespace Belveren.WTO.Model
{
    public class PermissionTypeSorter : IComparer
    {
        public int Compare(object x, object y) {
            string name1 = ((PermissionType)x).Name;
            string name2 = ((PermissionType)y).Name;
            return name1.CompareTo(name2);
        }
    }
}
