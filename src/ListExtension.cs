/// <summary>
/// Shuffles a list in place with a Fisher–Yates pass, swapping each position from the end with a
/// random index at or before it.
/// </summary>
public static class ListExtension
{
    public static void Shuffle<T>(this System.Collections.Generic.List<T> list)
    {
        int n = list.Count;
        while(n > 1)
        {
            int rnd = UnityEngine.Random.Range(0, n);
            rnd %= n;
            n--;
            T value = list[rnd];
            list[rnd] = list[n];
            list[n] = value;
        }
    }
}
