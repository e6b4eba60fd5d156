/*
 * Evaluates Bezier curves over lists of 2D control points and gives slopes as radians or degrees.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

namespace Assets.Scripts.Util
{
    public static class BezierHelper
    {
        public static float Bernstein(int n, int m, float t)
        {
            // With n as the index and m as the degree this is C(m,n)·tⁿ·(1−t)^(m−n); for three
            // points, index 1 at t = 0.5 gives 2·0.5·0.5 = 0.5.
            return (float)(Binomial(n, m) * Math.Pow(t, n) * Math.Pow(1 - t, m - n));
        }
        /// <summary>
        /// Computes m choose n as a falling product over n!; for n = 2, m = 4 this is (4·3)/(1·2) =
        /// 6.
        /// </summary>
        private static int Binomial(int n, int m)
        {
            int numerator = 1;
            int denominator = 1;
            for (int i = 0; i < n; i++)
            {
                numerator *= m - i;
                denominator *= i + 1;
            }
            return numerator / denominator;
        }
        public static Vector2 Bezier(this List<Vector2> Vector2s, float t)
        {
            Vector2 v2 = Vector2.zero;
            for (int i = 0; i < Vector2s.Count; i++)
            {
                v2 += Bernstein(i, Vector2s.Count - 1, t) * Vector2s[i];
            }
            return v2;
        }

        /// <summary>
        /// The gap between the curves of the last Count−1 points and the first Count−1 points
        /// points along the tangent, so at least two points are needed.
        /// </summary>
        public static float BezierSlope(this List<Vector2> Vector2s, float t)
        {
            int i = Vector2s.Count;
            List<Vector2> l1 = Vector2s.GetRange(0, i - 1);
            List<Vector2> l2 = Vector2s.GetRange(1, i - 1);
            Vector2 v = Bezier(l2, t) - Bezier(l1, t);
            return v.Radian();
        }

        public static float Radian(this Vector2 v)
        {
            // The vector is scaled to unit length, so its y is the sine of the angle.
            Vector2 v2 = v / Mathf.Pow(Mathf.Pow(v.x, 2) + Mathf.Pow(v.y, 2), 0.5f);
            float rad = (float)Math.Asin(v2.y);
            if (v2.x < 0)
            {
                // Asin only covers −π/2 to π/2; for x < 0 the angle is mirrored, so (−1, 1) gives
                // π − π/4 = 3π/4.
                rad = ((v2.y > 0) ? 1 : -1) * Mathf.PI - rad;
            }
            return rad;
        }

        public static float Angle(this Vector2 v)
        {
            return v.Radian() * 180 / Mathf.PI;
        }
    }
}
