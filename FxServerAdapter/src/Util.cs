/*
 * Stateless helpers for two-stage price rounding and lowercase text for booleans.
 */
using System;

namespace FxServerAdapter
{
    public static class Util
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static double RoundToDouble(double dPrice, int dp, int display)
        {
            // Rounds first to dp places, nudged by 0.0001 so exact halves go up, then to display
            // places using Math.Round's default to-even rule; for example, 1.23456 with dp 4 and
            // display 2 gives 1.2346, then 1.23.
            double _dp = Math.Round(dPrice * Math.Pow(10, dp) + 0.0001) / Math.Pow(10, dp);
            double result = Math.Round(_dp * Math.Pow(10, display)) / Math.Pow(10, display);
            return result;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string ConvertBoolToString(bool value)
        {
            if (value == false)
            {
                return "false";
            }
            else
            {
                return "true";
            }
        }
    }
}
