using System.Collections.Generic;

public static class ExtList
{
    /// <summary>
    /// Shuffles in place and returns the same list.
    /// </summary>
    public static List<T> shuffle<T>(this List<T> list)
    {
        for (int i = list.Count - 1; i > 0; i--)
        {
            int j = UnityEngine.Random.Range(0, i + 1);
            (list[i], list[j]) = (list[j], list[i]);
        }
        return list;
    }
}
