/*
 * Equality comparer for EventSystemType: two values are equal when ==, and the hash code is the
 * value cast to int.
 */
using System.Collections.Generic;

public struct EventSystemTypeComparer : IEqualityComparer<EventSystemType>
{
	public bool Equals(EventSystemType x, EventSystemType y)
	{
		return x == y;
	}

	public int GetHashCode(EventSystemType obj)
	{
		return (int)obj;
	}
}
