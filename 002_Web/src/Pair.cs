/// <summary>
/// Makes pairs with the types inferred: Pair.Make(a, b).
/// </summary>
public static class Pair
{
    public static Pair<T0, T1> Make<T0, T1>(T0 first, T1 second) {
        return new Pair<T0, T1>(first, second);
    }
}
