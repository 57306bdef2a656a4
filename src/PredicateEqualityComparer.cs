using System;
using System.Collections.Generic;

/// <summary>
/// Equality by a predicate. Every item has the same hash, so the predicate alone decides.
/// </summary>
public class PredicateEqualityComparer<T> : IEqualityComparer<T>
{
    readonly Func<T, T, bool> predicate;

    public PredicateEqualityComparer(Func<T, T, bool> predicate)
    {
        this.predicate = predicate;
    }

    public bool Equals(T x, T y)
    {
        return predicate(x, y);
    }

    public int GetHashCode(T obj)
    {
        return 0;
    }
}
