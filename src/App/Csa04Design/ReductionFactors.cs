/*
 * Holds three reduction-factor calculations. Two are linear in one input and floored at 0.67. The
 * third, CalculateReductionFactor, builds a ratio no larger than 1 from its arguments, the
 * DesignModule values DoubleValueKp, ConcreteFactor and FloatValueJt, and
 * SectionSolver.LookupFactor.
 */
using System;

namespace App.Csa04Design
{
    internal static class ReductionFactors
    {
        public static double CalculateReductionFactor(double a, double b, double c, double d, double e, double f, double g, double h, double i, double l, double m, double n, short o)
        {
            double num = ComputeReductionFactorA((float)DesignModule.DoubleValueKp);
            // Zero values of num, ConcreteFactor or a make num2 infinite, so callers must pass a
            // positive a.
            double num2 = h * d / (num * DesignModule.ConcreteFactor * a);
            double num3 = num2 / f;
            double num4;
            double num5;
            double arg;
            double num7;
            double num8;
            double arg2;
            double num9;
            double num10;
            double num13;
            // When i is at most num3 = h·d/(num·ConcreteFactor·a·f), the factor is 1 and nothing
            // else is computed.
            if (i <= num3)
            {
                num4 = 1.0;
            }
            else
            {
                num5 = e / b;
                double num6 = num5 * h * Math.Pow(i - num3, 2.0) + Math.Pow(num3, 3.0) / 3.0;
                arg = g;
                num7 = Math.Pow(g, 3.0) / 12.0;
                num8 = Math.Pow(g, 2.0) / 6.0;
                arg2 = c;
                num9 = SectionSolver.LookupFactor(ref arg2);
                num10 = 0.6 * num9 * Math.Pow(a, 0.5);
                // num11 is num8·(num10 − m/g), floored at 0; when it reaches |n| the result is 1.
                double num11 = num8 * (num10 - m / arg);
                if (num11 < 0.0)
                {
                    num11 = 0.0;
                }

                if (num11 < Math.Abs(n))
                {
                    if (o == 1)
                    {
                        // Only this branch scales num6 by FloatValueJt, and the scaled value also
                        // sets the lower clamp num6/num7.
                        num6 *= DesignModule.FloatValueJt;
                        double num12 = (Math.Abs(n) - num11) / (Math.Abs(l) - num11);
                        double d2 = num11 + num12 * (Math.Abs(l) * (num7 / num6) - num11);
                        num4 = Math.Abs(n) / d2;
                        if (num4 > 1.0)
                        {
                            num4 = 1.0;
                        }
                        else if (num4 < num6 / num7)
                        {
                            num4 = num6 / num7;
                        }
                    }
                    else
                    {
                        // Example: num11 = 5, |n| = 10 and num6/num7 = 0.4 give 0.125 + 0.875·0.4
                        // = 0.475, which is then clamped to the range 0 to 1.
                        num13 = Math.Pow(num11 / Math.Abs(n), 3.0);
                        num4 = num13 + (1.0 - num13) * (num6 / num7);
                        if (num4 > 1.0)
                        {
                            num4 = 1.0;
                        }
                        else if (num4 < 0.0)
                        {
                            num4 = 0.0;
                        }
                    }
                }
                else
                {
                    num4 = 1.0;
                }
            }

            return num4;
        }

        public static float ComputeReductionFactorA(float a)
        {
            // Example: a = 30 gives 0.805; any a above 120 falls below 0.67 and takes the floor.
            float num = (float)(0.85 - 0.0015 * (double)a);
            if ((double)num < 0.67)
            {
                num = 0.67f;
            }

            return num;
        }

        public static float ComputeReductionFactorB(float a)
        {
            // Example: a = 30 gives 0.895; at a = 120 the value reaches 0.67, and larger a is
            // floored there.
            float num = (float)(0.97 - 0.0025 * (double)a);
            if ((double)num < 0.67)
            {
                num = 0.67f;
            }

            return num;
        }
    }
}
