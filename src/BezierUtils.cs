/*
 * Evaluates a Bezier curve of any degree by adding up each control point weighted by its Bernstein
 * polynomial; for three points at t 0.5 the weights are 0.25, 0.5 and 0.25. A t at or outside 0..1
 * returns the matching end point.
 */
using UnityEngine;

public class BezierUtils
{
    public static Vector3 GetPointOnCurve(Vector3[] points, float t)
    {
        int n = points.Length - 1;
 
        if (t <= 0.0f)
            return points[0];
        if (t >= 1.0f)
            return points[points.Length - 1];
 
        Vector3 position = new Vector3();
        for (int i = 0; i < points.Length; i++)
        {
            position += Bernstein(n, i, t) * points[i];
        }
 
        return position;
    }
    
    private static float Bernstein(int n, int i, float t)
    {
        float a = Mathf.Pow(t, i);
        float b = Mathf.Pow((1 - t), n - i);
 
        return Binomial(n, i) * a * b;
    }
    
    private static float Binomial(int n, int i)
    {
        float factorialN = CalculateFactorial(n);
        float factorialI = CalculateFactorial(i);
        float factorialNI = CalculateFactorial(n - i);
 
        return factorialN / (factorialI * factorialNI);
    }
 
    private static float CalculateFactorial(int num)
    {
        // Multiplies in int, which holds exact factorials up to 12!, enough for curves of up to 13
        // points.
        int result = 1;
 
        for (int i = num; i > 0; i--)
            result *= i;
 
        return result;
    }
}
