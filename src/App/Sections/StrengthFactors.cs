/*
 * Computes stress-block factors and a reduction factor from plain numeric inputs.
 * ComputeStressBlockAlpha and ComputeStressBlockBeta fall linearly with their argument and never
 * go below 0.67. ComputeReductionFactor uses the alpha value for ScalarDouble, the shared ScalarA
 * and ScalarG, and SectionDesigner.LookupFactor.
 */
using System;

namespace App.Sections
{
    internal static class StrengthFactors
    {
        public static double ComputeReductionFactor(double a, double b, double c, double d, double e, double f, double g, double h, double i, double l, double m, double n, short o)
        {
            double num = ComputeStressBlockAlpha((float)DesignState.ScalarDouble);
            double num2 = h * d / (num * (double)DesignState.ScalarA * a);
            double num3 = num2 / f;
            double result = default;
            // When i does not exceed num3 = h*d/(alpha*ScalarA*a*f), no reduction applies and the
            // result is 1.
            if (i <= num3)
            {
                result = 1.0;
            }
            else
            {
                double num4 = e / b;
                double num5 = num4 * h * Math.Pow(i - num3, 2.0) + Math.Pow(num3, 3.0) / 3.0;
                double num6 = Math.Pow(g, 3.0) / 12.0;
                double num7 = Math.Pow(g, 2.0) / 6.0;
                double num8 = SectionDesigner.LookupFactor(ref c);
                double num9 = 0.6 * num8 * Math.Pow(a, 0.5);
                double num10 = num7 * (num9 - m / g);
                if (num10 < 0.0)
                {
                    num10 = 0.0;
                }
                // A reduction applies only when |n| is above num10, which is num7*(num9 - m/g)
                // clamped at 0; otherwise the result is 1.
                if (num10 < Math.Abs(n))
                {
                    // When o is 1, num5 is scaled by ScalarG and the result interpolates linearly
                    // in |n| between num10 and |l|. The result is |n|/num11, capped at 1 first and
                    // then raised to at least num5/num6.
                    if (o == 1)
                    {
                        num5 *= (double)DesignState.ScalarG;
                        double num11 = (Math.Abs(n) - num10) / (Math.Abs(l) - num10);
                        num11 = num10 + num11 * (Math.Abs(l) * (num6 / num5) - num10);
                        result = Math.Abs(n) / num11;
                        if (result > 1.0)
                        {
                            result = 1.0;
                        }
                        else if (result < num5 / num6)
                        {
                            result = num5 / num6;
                        }
                    }
                    else
                    {
                        // Otherwise the cube of num10/|n| blends 1 with num5/num6. A ratio of 0.5
                        // gives 0.125, and with num5/num6 = 0.4 the result is 0.125 + 0.875*0.4 =
                        // 0.475, which is then kept within 0..1.
                        double num11 = Math.Pow(num10 / Math.Abs(n), 3.0);
                        result = num11 + (1.0 - num11) * (num5 / num6);
                        if (result > 1.0)
                        {
                            result = 1.0;
                        }
                        else if (result < 0.0)
                        {
                            result = 0.0;
                        }
                    }
                }
                else
                {
                    result = 1.0;
                }
            }
            return result;
        }

        public static float ComputeStressBlockAlpha(float a)
        {
            // For a = 40, alpha is 0.85 - 0.06 = 0.79; from a = 120 upward the 0.67 floor applies.
            float num = (float)(0.85 - 0.0015 * (double)a);
            if ((double)num < 0.67)
            {
                num = 0.67f;
            }
            return num;
        }

        public static float ComputeStressBlockBeta(float a)
        {
            // For a = 40, beta is 0.97 - 0.1 = 0.87; the 0.67 floor is also reached at a = 120.
            float num = (float)(0.97 - 0.0025 * (double)a);
            if ((double)num < 0.67)
            {
                num = 0.67f;
            }
            return num;
        }
    }
}
