/*
 * Wraps one shared System.Random; getInt includes min and excludes max.
 */
using UnityEngine;

public class RandomManager
{
    public static int getInt(int min, int max)
    {
        return rnd.Next(min, max);
    }

    private static System.Random rnd = new System.Random();
}
