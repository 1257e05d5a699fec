/*
 * Rounds vectors to three decimal places and compares floats within an inclusive tolerance.
 */
using System;
using UnityEngine;

public static class MathExtensions
{
    private const int Digits = 3;

    public static Vector2 Round(this Vector2 vector) =>
        new Vector2(MathF.Round(vector.x, Digits), MathF.Round(vector.y, Digits));

    /// <summary>
    /// Compares with zero: 0.001f.EpsEquals(0.01f) is true.
    /// </summary>
    public static bool EpsEquals(this float value, float eps) => Mathf.Abs(value) <= eps;

    public static bool EpsEquals(this float value, float other, float eps) => Mathf.Abs(value - other) <= eps;
}
