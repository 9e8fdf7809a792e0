using System.Collections.Generic;

/// <summary>
/// Two values kept together. Pairs with equal members are equal, so a pair can be a dictionary key.
/// </summary>
public class Pair<T0, T1>
{
    public T0 First { get; set; }
    public T1 Second { get; set; }

    public Pair() {
    }

    public Pair(T0 first, T1 second) {
        First = first;
        Second = second;
    }

    public override bool Equals(object obj) {
        var other = obj as Pair<T0, T1>;
        return other != null
            && EqualityComparer<T0>.Default.Equals(First, other.First)
            && EqualityComparer<T1>.Default.Equals(Second, other.Second);
    }

    public override int GetHashCode() {
        return EqualityComparer<T0>.Default.GetHashCode(First) * 31 + EqualityComparer<T1>.Default.GetHashCode(Second);
    }
}

public static class Pair
{
    public static Pair<T0, T1> Make<T0, T1>(T0 first, T1 second) {
        return new Pair<T0, T1>(first, second);
    }
}
