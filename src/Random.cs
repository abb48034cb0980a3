/*
 * Seeded random generator shared by the game. Because it sits in the global namespace, it takes
 * precedence over UnityEngine.Random in files that import UnityEngine, so their Random.Range calls
 * use it. The shared instance is created on first use. UpdateSeed replaces it, so later draws
 * repeat the sequence for the given seed, which Seed reports.
 */
using System;
using UnityEngine;

public class Random : System.Random
{
    private static System.Random instance;
    private static int seed;
    public static int Seed => seed;

    public static System.Random Instance
    {
        get
        {
            if (instance == null)
            {
                // Keeps the low 16 bits of the tick count, so the seed is between 0 and 65535.
                // Seed reads 0 until this runs or UpdateSeed is called.
                seed = (int)DateTime.Now.Ticks & 0x0000FFFF;
                instance = new System.Random(seed);
            }

            return instance;
        }
    }

    public static void UpdateSeed(int seed)
    {
        Random.seed = seed;
        instance = new System.Random(seed);
    }

    public static int Range(int minVal, int maxVal)
    {
        return Random.Next(minVal, maxVal);
    }

    public static float Range(float minVal, float maxVal)
    {
        // Example: Range(2f, 4f) with a draw of 0.25 returns 2.5. The result stays below maxVal
        // before float rounding.
        return (float)(Random.NextDouble() * (maxVal - minVal) + minVal);
    }

    public override int Next()
    {
        return base.Next();
    }

    public static new int Next(int minValue, int maxValue)
    {
        return Instance.Next(minValue, maxValue);
    }

    public static new double NextDouble()
    {
        return Instance.NextDouble();
    }
}
