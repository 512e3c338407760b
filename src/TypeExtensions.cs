/*
 * Gives Type an IsCastableTo check that is true exactly where to.IsAssignableFrom(from) is.
 */
using System;

public static class TypeExtensions {
    public static bool IsCastableTo(this Type from, Type to) {
        return to.IsAssignableFrom(from);
    }
}
