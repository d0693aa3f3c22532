/*
 * Builds the service-load envelope, runs the design stages in order, and clears the shared
 * DesignState arrays between runs. ComputeServiceEnvelope walks every service element and every
 * combination whose CellTypes entry is 0. For each of three solver values it keeps the largest and
 * smallest result and the combination that produced it. RunDesign calls it first, then
 * SectionDesigner.RunDesignAnalysis, then UltimateLoadDesign.ComputeUltimateLoads, and turns any
 * raised error into a return code of 1. ReleaseArrays and ResetData null the input and result
 * arrays that these stages fill, and Larger and Smaller are small numeric helpers.
 */
using System.Runtime.CompilerServices;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using Application = System.Windows.Forms.Application;

namespace Design;

[StandardModule]
internal sealed class ServiceLoadDesign
{
    [MethodImpl(MethodImplOptions.NoOptimization)]
    public static void ComputeServiceEnvelope()
    {
        // These hold the six values GetServiceForces returns for one element and combination, and
        // they are reused for every call.
        float value1 = default(float);
        float value2 = default(float);
        float value3 = default(float);
        float value4 = default(float);
        float value5 = default(float);
        float value6 = default(float);
        // Every array is sized ServiceElementCount + 1 and indexed from 1, so slot 0 is never
        // written. Each double array holds an extreme value and the short array beside it holds
        // the combination number that produced it: Buckets pairs with MaxForcesA, Phases with
        // MinForcesA, and Rates is the minimum partner of MaxForcesC.
        DesignState.MaxForcesA = new double[checked(DesignState.ServiceElementCount + 1)];
        DesignState.Buckets = new short[checked(DesignState.ServiceElementCount + 1)];
        DesignState.MinForcesA = new double[checked(DesignState.ServiceElementCount + 1)];
        DesignState.Phases = new short[checked(DesignState.ServiceElementCount + 1)];
        DesignState.MaxForcesB = new double[checked(DesignState.ServiceElementCount + 1)];
        DesignState.MaxForcesBCombos = new short[checked(DesignState.ServiceElementCount + 1)];
        DesignState.MinForcesB = new double[checked(DesignState.ServiceElementCount + 1)];
        DesignState.MinForcesBCombos = new short[checked(DesignState.ServiceElementCount + 1)];
        DesignState.MaxForcesC = new double[checked(DesignState.ServiceElementCount + 1)];
        DesignState.MaxForcesCCombos = new short[checked(DesignState.ServiceElementCount + 1)];
        DesignState.Rates = new double[checked(DesignState.ServiceElementCount + 1)];
        DesignState.MinForcesCCombos = new short[checked(DesignState.ServiceElementCount + 1)];
        short num = 0;
        short num2 = DesignState.CombinationCount;
        // Finds the first combination whose CellTypes entry is 0, and num stays 0 when there is
        // none. That combination is recorded as the default for every element whose extremes never
        // move off zero.
        for (short num3 = 1; num3 <= num2; num3 = checked((short)(num3 + 1)))
        {
            if (DesignState.CellTypes[num3] == 0)
            {
                num = num3;
                break;
            }
        }
        // Raising through the VB Err object throws, so RunDesign's catch returns 1 and keeps this
        // message because ErrorMessage is no longer empty.
        if (num == 0)
        {
            DesignState.ErrorMessage = "There is no Service-load combination defined";
            Information.Err().Clear();
            Information.Err().Raise(6);
        }
        short num6 = DesignState.ServiceElementCount;
        for (short num7 = 1; num7 <= num6; num7 = checked((short)(num7 + 1)))
        {
            // Shows progress as "current/total", for example "7/40", and pumps Windows Forms
            // messages during the long loop; WaitWhileSuspended is called once per element.
            var text = num7 + "/" + DesignState.ServiceElementCount;
            Application.DoEvents();
            DesignState.WaitWhileSuspended();
            var text2 = text;
            DesignState.ShowCounter(ref text2);
            // Maximum and minimum both start at 0.0, so a maximum never ends below zero and a
            // minimum never ends above it. Example for value1 over service combinations 1, 2 and 4
            // returning 3, -2 and 5: MaxForcesA ends at 5 with Buckets = 4, and MinForcesA ends at
            // -2 with Phases = 2. If all three values were positive, MinForcesA would stay 0 and
            // Phases would keep the first service combination.
            DesignState.MaxForcesA[num7] = 0.0;
            DesignState.Buckets[num7] = num;
            DesignState.MinForcesA[num7] = 0.0;
            DesignState.Phases[num7] = num;
            DesignState.MaxForcesB[num7] = 0.0;
            DesignState.MaxForcesBCombos[num7] = num;
            DesignState.MinForcesB[num7] = 0.0;
            DesignState.MinForcesBCombos[num7] = num;
            DesignState.MaxForcesC[num7] = 0.0;
            DesignState.MaxForcesCCombos[num7] = num;
            DesignState.Rates[num7] = 0.0;
            DesignState.MinForcesCCombos[num7] = num;
            short num10 = DesignState.CombinationCount;
            // Combinations with any other CellTypes value are skipped, so ultimate combinations
            // never enter this envelope.
            for (short num11 = 1; num11 <= num10; num11 = checked((short)(num11 + 1)))
            {
                if (DesignState.CellTypes[num11] == 0)
                {
                    var b = DesignState.Solver.GetServiceForces(num7, num11, ref value1, ref value2, ref value3, ref value4, ref value5, ref value6);
                    // A solver return of 1 aborts the whole run. ErrorMessage is emptied first so
                    // that RunDesign fills it with the exception's text, unless RunState is 2.
                    if (b == 1)
                    {
                        DesignState.ErrorMessage = "";
                        Information.Err().Clear();
                        Information.Err().Raise(6);
                    }
                    // The comparisons are strict, so on a tie the earlier combination keeps the
                    // slot.
                    if (value1 > DesignState.MaxForcesA[num7])
                    {
                        DesignState.MaxForcesA[num7] = value1;
                        DesignState.Buckets[num7] = num11;
                    }
                    if (value1 < DesignState.MinForcesA[num7])
                    {
                        DesignState.MinForcesA[num7] = value1;
                        DesignState.Phases[num7] = num11;
                    }
                    if (value2 > DesignState.MaxForcesB[num7])
                    {
                        DesignState.MaxForcesB[num7] = value2;
                        DesignState.MaxForcesBCombos[num7] = num11;
                    }
                    if (value2 < DesignState.MinForcesB[num7])
                    {
                        DesignState.MinForcesB[num7] = value2;
                        DesignState.MinForcesBCombos[num7] = num11;
                    }
                    if (value3 > DesignState.MaxForcesC[num7])
                    {
                        DesignState.MaxForcesC[num7] = value3;
                        DesignState.MaxForcesCCombos[num7] = num11;
                    }
                    if (value3 < DesignState.Rates[num7])
                    {
                        DesignState.Rates[num7] = value3;
                        DesignState.MinForcesCCombos[num7] = num11;
                    }
                }
            }
        }
    }

    /// <summary>
    /// The design run: the service envelope of the node displacements, then every plate element
    /// and every stiffener over the ultimate combinations. Returns 0 when it completed and 1 when
    /// it stopped (no combination of a level, a solver error or a cancel), with the reason in
    /// ErrorMessage.
    /// </summary>
    public static byte RunDesign(App.Support.DesignInput input)
    {
        // A raise inside any stage skips every later stage and lands in the catch below.
        try
        {
            string text = "Displacement envelopes";
            DesignState.ShowStatus(ref text);
            ComputeServiceEnvelope();
            text = "Designing plates";
            DesignState.ShowStatus(ref text);
            SectionDesigner.RunDesignAnalysis();
            text = "Designing stiffeners";
            DesignState.ShowStatus(ref text);
            UltimateLoadDesign.ComputeUltimateLoads();
            return 0;
        }
        catch (System.Exception ex)
        {
            // A message set before the raise, such as the missing-combination text, is kept. The
            // exception text is used only when ErrorMessage is empty and RunState is not 2;
            // otherwise ErrorMessage stays as it was.
            if (string.IsNullOrEmpty(DesignState.ErrorMessage) && DesignState.RunState != 2)
            {
                DesignState.ErrorMessage = ex.Message;
            }
            return 1;
        }
    }

    /// <summary>
    /// Nulls the per-element input arrays, from CellTypes through ElementDataO. Any code that
    /// indexes them afterwards must assign them again first.
    /// </summary>
    public static void ReleaseArrays()
    {
        DesignState.CellTypes = null;
        DesignState.ElementDataA = null;
        DesignState.ElementDataB = null;
        DesignState.ElementDataC = null;
        DesignState.ElementDataD = null;
        DesignState.ElementDataE = null;
        DesignState.ElementDataF = null;
        DesignState.ElementDataG = null;
        DesignState.ElementDataH = null;
        DesignState.ElementDataI = null;
        DesignState.ElementDataK = null;
        DesignState.ScaleFlags = null;
        DesignState.Gains = null;
        DesignState.Losses = null;
        DesignState.ConcreteStrengths = null;
        DesignState.ConcreteTypes = null;
        DesignState.CoefficientInputs = null;
        DesignState.SteelStrengths = null;
        DesignState.SteelModuli = null;
        DesignState.MinReinforcement = null;
        DesignState.MaxReinforcement = null;
        DesignState.SupportTypes = null;
        DesignState.OffsetsA = null;
        DesignState.OffsetsB = null;
        DesignState.SymmetryModes = null;
        DesignState.OpeningSizes = null;
        DesignState.EdgeThicknesses = null;
        DesignState.ElementDataL = null;
        DesignState.ElementDataM = null;
        DesignState.ElementDataN = null;
        DesignState.ElementDataO = null;
    }

    /// <summary>
    /// Zeroes the counts and nulls the envelope, Results and ultimate result arrays. ExtraResultsA
    /// to C and Gammas are cleared only when ExtraResultsFlag is nonzero; with the flag at 0 they
    /// keep their previous contents.
    /// </summary>
    public static void ResetData()
    {
        DesignState.ModelCount = 0;
        DesignState.CombinationCount = 0;
        DesignState.ServiceElementCount = 0;
        DesignState.GridColumns = 0;
        DesignState.ElementCount = 0;
        DesignState.MaxForcesA = null;
        DesignState.Buckets = null;
        DesignState.MinForcesA = null;
        DesignState.Phases = null;
        DesignState.MaxForcesB = null;
        DesignState.MaxForcesBCombos = null;
        DesignState.MinForcesB = null;
        DesignState.MinForcesBCombos = null;
        DesignState.MaxForcesC = null;
        DesignState.MaxForcesCCombos = null;
        DesignState.Rates = null;
        DesignState.MinForcesCCombos = null;
        DesignState.ResultsA = null;
        DesignState.ResultsB = null;
        DesignState.Sequences = null;
        DesignState.ResultsC = null;
        DesignState.Variances = null;
        DesignState.ResultsD = null;
        DesignState.ResultsE = null;
        DesignState.ResultsF = null;
        DesignState.ResultsG = null;
        DesignState.Depths = null;
        DesignState.ResultsH = null;
        DesignState.ResultsI = null;
        DesignState.ResultsJ = null;
        DesignState.Compliances = null;
        DesignState.ResultsK = null;
        DesignState.Tensions = null;
        DesignState.ResultsL = null;
        DesignState.Masses = null;
        DesignState.ResultsM = null;
        DesignState.ResultsN = null;
        DesignState.ResultsO = null;
        DesignState.Thicknesses = null;
        if (DesignState.ExtraResultsFlag != 0)
        {
            DesignState.ExtraResultsA = null;
            DesignState.ExtraResultsB = null;
            DesignState.Gammas = null;
            DesignState.ExtraResultsC = null;
        }
        DesignState.FlexuralAreas = null;
        DesignState.WeightFactors = null;
        DesignState.Cycles = null;
        DesignState.FlexuralParamsY = null;
        DesignState.Noise = null;
        DesignState.FlexuralAxials = null;
        DesignState.Paths = null;
        DesignState.ShearAreasX = null;
        DesignState.Nodes = null;
        DesignState.Edges = null;
        DesignState.ShearMomentsX = null;
        DesignState.ShearForcesX = null;
        DesignState.Normals = null;
        DesignState.ShearAreasY = null;
        DesignState.ShearCombosY = null;
        DesignState.ShearAxialsY = null;
        DesignState.Splines = null;
        DesignState.Segments = null;
        DesignState.ShearSpacingsY = null;
        DesignState.Beams = null;
        DesignState.TieLengths = null;
        DesignState.TieCombos = null;
        DesignState.Slabs = null;
        DesignState.Plates = null;
        DesignState.TieShears = null;
        DesignState.TieFlags = null;
        DesignState.TieSpacings = null;
        DesignState.Pixels = null;
    }

    /// <summary>
    /// Returns a only when it is strictly greater. For equal arguments b is returned, and any
    /// comparison involving NaN also falls to b.
    /// </summary>
    public static double Larger(double a, double b)
    {
        double result;
        if (a > b)
        {
            result = a;
        }
        else
        {
            result = b;
        }
        return result;
    }

    /// <summary>
    /// Returns the smaller value but treats a negative a as absent: Smaller(3, 5) = 3, Smaller(7,
    /// 5) = 5, Smaller(-1, 5) = 5. The single | evaluates both comparisons. When a is negative, b
    /// is returned whatever its sign, so Smaller(-1, -4) = -4 and Smaller(-4, -1) = -1.
    /// </summary>
    public static double Smaller(double a, double b)
    {
        double result;
        if (a > b | a < 0.0)
        {
            result = b;
        }
        else
        {
            result = a;
        }
        return result;
    }
}
