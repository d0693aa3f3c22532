/*
 * Computes ultimate-load design results for every load case in stages and stores them in per-case
 * arrays on DesignState2. The stages are a flexure stage through DesignState's step methods, a
 * shear search in each of two directions, and a torsion search. All data passes through static
 * fields. ComputeAllLoadCases copies one case's section and material inputs into DesignState,
 * rereads the combination forces from forceTable before each stage, and the search methods scan
 * only the combinations whose comboTypes entry is 1, leaving the governing combination in
 * DesignState fields that the caller copies back out. Each search must run after the tables it
 * reads are refilled and before the next stage reloads them.
 */
using System;

namespace DesignAnalysis;

/// <summary>
/// Holds no instance state; every member is static and works on the shared DesignState and
/// DesignState2 fields, so calls are order-dependent rather than independent.
/// </summary>
internal sealed class UltimateLoadDesigner
{
    /// <summary>
    /// Interpolates linearly between phiCompression and phiTension by strain. At or below
    /// yieldStrain it returns phiCompression, at or above tensionStrainLimit it returns phiTension,
    /// and in between it weights each factor by its distance from the far end. Example: with
    /// yieldStrain 0.002, tensionStrainLimit 0.005 and strain 0.0035 (the midpoint), both weights
    /// are 0.0015 over a span of 0.003, giving the plain average of the two factors. The strain is
    /// passed by ref but never written.
    /// </summary>
    private static double GetStrengthReductionFactor(ref double strain)
    {
        var num = DesignState2.phiTension;
        var num2 = DesignState2.phiCompression;
        var result = num;
        if (strain <= DesignState.yieldStrain)
        {
            result = num2;
        }
        else if (strain < DesignState2.tensionStrainLimit)
        {
            // Numerator of the interpolation: the compression factor weighs more the closer strain
            // is to yieldStrain, and the tension factor weighs more the closer it is to the limit.
            result = (DesignState2.tensionStrainLimit - strain) * num2 + (strain - DesignState.yieldStrain) * num;
            // Dividing by the span makes the two weights sum to one, so the result always lies
            // between the two factors.
            result /= DesignState2.tensionStrainLimit - DesignState.yieldStrain;
        }

        return result;
    }

    /// <summary>
    /// Disables JIT optimization for this method only; the calculation itself does not depend on
    /// it.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoOptimization)]
    public static void ComputeAllLoadCases()
    {
        // Scratch buffers for ReadForces, indexed by side 1 and 2; index 0 is never written.
        var axial = new float[3];
        var forcesB = new float[3];
        var forcesC = new float[3];
        var forcesD = new float[3];
        var forcesE = new float[3];
        var forcesF = new float[3];
        // Every per-case result array is allocated with caseCount + 1 entries because load cases
        // are numbered from 1; a second call therefore discards all earlier results.
        DesignState2.flagsM = new byte[DesignState2.caseCount + 1];
        DesignState2.valuesN = new double[DesignState2.caseCount + 1];
        DesignState2.singlesO = new float[DesignState2.caseCount + 1];
        DesignState2.indexesP = new short[DesignState2.caseCount + 1];
        DesignState2.valuesQ2 = new double[DesignState2.caseCount + 1];
        DesignState2.valuesR2 = new double[DesignState2.caseCount + 1];
        DesignState2.valuesS2 = new double[DesignState2.caseCount + 1];
        DesignState2.indexesT2 = new short[DesignState2.caseCount + 1];
        DesignState2.valuesU = new double[DesignState2.caseCount + 1];
        DesignState2.indexesV = new short[DesignState2.caseCount + 1];
        DesignState2.valuesW = new double[DesignState2.caseCount + 1];
        DesignState2.valuesX = new double[DesignState2.caseCount + 1];
        DesignState2.valuesY = new double[DesignState2.caseCount + 1];
        DesignState2.valuesZ = new double[DesignState2.caseCount + 1];
        DesignState2.valuesA = new double[DesignState2.caseCount + 1];
        DesignState2.indexesB = new short[DesignState2.caseCount + 1];
        DesignState2.valuesC = new double[DesignState2.caseCount + 1];
        DesignState2.valuesD = new double[DesignState2.caseCount + 1];
        DesignState2.valuesE = new double[DesignState2.caseCount + 1];
        DesignState2.valuesF = new double[DesignState2.caseCount + 1];
        DesignState2.valuesG = new double[DesignState2.caseCount + 1];
        DesignState2.valuesH2 = new double[DesignState2.caseCount + 1];
        DesignState2.indexesI = new short[DesignState2.caseCount + 1];
        DesignState2.valuesJ = new double[DesignState2.caseCount + 1];
        DesignState2.valuesK2 = new double[DesignState2.caseCount + 1];
        DesignState2.valuesRL = new double[DesignState2.caseCount + 1];
        DesignState2.indexesM = new short[DesignState2.caseCount + 1];
        DesignState2.valuesN2 = new double[DesignState2.caseCount + 1];
        DesignState2.codesO = new short[DesignState2.caseCount + 1];
        // Per-combination tables are sized [comboCount + 1, 3] so that both combinations and sides
        // (1 and 2) can be addressed 1-based.
        DesignState.axialForces = new double[DesignState2.comboCount + 1, 3];
        DesignState.forcesM = new double[DesignState2.comboCount + 1, 3];
        DesignState.forcesN = new double[DesignState2.comboCount + 1, 3];
        DesignState.forcesJ = new double[DesignState2.comboCount + 1, 3];
        DesignState.forcesK = new double[DesignState2.comboCount + 1, 3];
        DesignState.forcesO = new double[DesignState2.comboCount + 1, 3];
        DesignState.forcesP = new double[DesignState2.comboCount + 1, 3];
        DesignState.anglesL = new double[DesignState2.comboCount + 1, 3];
        DesignState.limitsQ = new double[DesignState2.comboCount + 1];
        // Stays 0 when no combination has type 1; 0 then serves as the signal checked after the
        // reset loop.
        DesignState.firstUltimateCombo = 0;
        var comboCount = DesignState2.comboCount;
        // Finds the first combination with comboTypes equal to 1, which every later stage uses as
        // the default critical combination.
        for (short combo = 1; combo <= comboCount; combo++)
        {
            if (DesignState2.comboTypes[combo] == 1)
            {
                DesignState.firstUltimateCombo = combo;
                break;
            }
        }

        var caseCount = DesignState2.caseCount;
        // Resets each case's results before any design work, so a case stopped by an error still
        // reports zeros. The combination-index arrays point at firstUltimateCombo instead of 0.
        for (short loadCase = 1; loadCase <= caseCount; loadCase++)
        {
            DesignState2.flagsM[loadCase] = 0;
            DesignState2.valuesN[loadCase] = 0.0;
            DesignState2.singlesO[loadCase] = 0f;
            DesignState2.indexesP[loadCase] = DesignState.firstUltimateCombo;
            DesignState2.valuesQ2[loadCase] = 0.0;
            DesignState2.valuesR2[loadCase] = 0.0;
            DesignState2.valuesS2[loadCase] = 0.0;
            DesignState2.indexesT2[loadCase] = 0;
            DesignState2.valuesU[loadCase] = 0.0;
            DesignState2.indexesV[loadCase] = DesignState.firstUltimateCombo;
            DesignState2.valuesW[loadCase] = 0.0;
            DesignState2.valuesX[loadCase] = 0.0;
            DesignState2.valuesY[loadCase] = 0.0;
            DesignState2.valuesZ[loadCase] = 0.0;
            DesignState2.valuesA[loadCase] = 0.0;
            DesignState2.indexesB[loadCase] = DesignState.firstUltimateCombo;
            DesignState2.valuesC[loadCase] = 0.0;
            DesignState2.valuesD[loadCase] = 0.0;
            DesignState2.valuesE[loadCase] = 0.0;
            DesignState2.valuesF[loadCase] = 0.0;
            DesignState2.valuesG[loadCase] = 0.0;
            DesignState2.valuesH2[loadCase] = 0.0;
            DesignState2.indexesI[loadCase] = DesignState.firstUltimateCombo;
            DesignState2.valuesJ[loadCase] = 0.0;
            DesignState2.valuesK2[loadCase] = 0.0;
            DesignState2.valuesRL[loadCase] = 0.0;
            DesignState2.valuesN2[loadCase] = 0.0;
            DesignState2.codesO[loadCase] = 0;
        }

        // Raises the error only after the arrays are allocated and reset, so callers that catch it
        // still find consistently sized result arrays.
        if (DesignState.firstUltimateCombo == 0)
        {
            DesignState2.errorMessage = "There is no ultimate-load combination defined";
            Microsoft.VisualBasic.Information.Err().Clear();
            // Raises a Visual Basic runtime error with number 6 through the Err object;
            // errorMessage is set first so the handler can show it.
            Microsoft.VisualBasic.Information.Err().Raise(6, null, null, null, null);
        }

        var totalCases = DesignState2.caseCount;
        for (short loadCase = 1; loadCase <= totalCases; loadCase++)
        {
            // Builds a progress string such as "3/12" for case 3 of 12.
            var counter = loadCase + "/" + DesignState2.caseCount;
            var text = counter;
            DesignState2.ShowCounter(ref text);
            // Pumps the Windows Forms message queue so the interface stays responsive during the
            // long loop; WaitWhileSuspended is then called before the case is processed.
            System.Windows.Forms.Application.DoEvents();
            DesignState2.WaitWhileSuspended();
            // errorCode is cleared per case; nonzero values set by the checks below stop later
            // stages for this case only.
            DesignState.errorCode = 0;
            DesignState.modeFlag = DesignState2.indexesJ[loadCase];
            DesignState.dimensionZ = DesignState2.valuesL[loadCase] * DesignState2.lengthScale;
            DesignState.dimensionA = DesignState2.valuesK[loadCase] * DesignState2.lengthScale;
            DesignState.flagB = DesignState2.flagsW[loadCase];
            DesignState.offsetsC[1] = DesignState2.matrixX[loadCase, 1];
            DesignState.offsetsC[2] = DesignState2.matrixX[loadCase, 2];
            DesignState.offsetsD[1] = DesignState2.matrixY[loadCase, 1];
            DesignState.offsetsD[2] = DesignState2.matrixY[loadCase, 2];
            DesignState.flagE = 0;
            // flagE becomes 1 when either offset component exceeds 0.0001. The non-short-circuit |
            // evaluates both comparisons. A nonzero flagE later skips the first-direction shear
            // stage.
            if (DesignState.offsetsC[1] > 0.0001 | DesignState.offsetsC[2] > 0.0001)
            {
                DesignState.flagE = 1;
            }

            // Each steel strength starts from the same scaled input, is capped at its own limit
            // (limitC, limitD, limitE), and is then scaled by factorS.
            DesignState.yieldStrength = DesignState2.valuesP[loadCase] * DesignState2.stressScale;
            if (DesignState.yieldStrength > DesignState2.limitC)
            {
                DesignState.yieldStrength = DesignState2.limitC;
            }

            DesignState.yieldStrength *= DesignState2.factorS;
            DesignState.compressionYieldStrength = DesignState2.valuesP[loadCase] * DesignState2.stressScale;
            if (DesignState.compressionYieldStrength > DesignState2.limitD)
            {
                DesignState.compressionYieldStrength = DesignState2.limitD;
            }

            DesignState.compressionYieldStrength *= DesignState2.factorS;
            DesignState.shearYieldStrength = DesignState2.valuesP[loadCase] * DesignState2.stressScale;
            if (DesignState.shearYieldStrength > DesignState2.limitE)
            {
                DesignState.shearYieldStrength = DesignState2.limitE;
            }

            DesignState.shearYieldStrength *= DesignState2.factorS;
            // The modulus also carries factorS, so it cancels in yieldStrain. Example: a capped
            // yield of 400 and a modulus of 200000 give yieldStrain 0.002 and compressionStrain
            // -0.002 whatever factorS is.
            DesignState.steelModulus = DesignState2.factorS * DesignState2.valuesQ[loadCase] * DesignState2.stressScale;
            DesignState.yieldStrain = DesignState.yieldStrength / DesignState.steelModulus;
            DesignState.compressionStrain = -DesignState.compressionYieldStrength / DesignState.steelModulus;
            // The uncapped concrete strength feeds ratioS and valueQ; only the copy below is
            // capped at limitF.
            double strength = DesignState2.valuesM[loadCase] * DesignState2.stressScale;
            var fixedRatio = DesignFactors.GetFixedRatio((float)strength);
            DesignState.ratioS = DesignFactors.ClampRatio((float)strength);
            DesignState.valueQ = fixedRatio * DesignFactors.GetBaseGain(DesignState2.typesN[loadCase]) * strength;
            DesignState.concreteStrength = strength;
            if (DesignState.concreteStrength > DesignState2.limitF)
            {
                DesignState.concreteStrength = DesignState2.limitF;
            }

            // The square root uses the capped strength; the gain from typesN is applied outside
            // the root and separately to the strength itself. Example: capped strength 16 with
            // gain 1 gives sqrtStrength 4 and concreteStrength 16.
            DesignState.sqrtStrength = DesignFactors.GetBaseGain(DesignState2.typesN[loadCase]) * Math.Sqrt(DesignState.concreteStrength);
            DesignState.concreteStrength = DesignFactors.GetBaseGain(DesignState2.typesN[loadCase]) * DesignState.concreteStrength;
            double modifierInput = DesignState2.valuesO[loadCase] * DesignState2.scaleC;
            // One modifier, taken from valuesO scaled by scaleC, multiplies both concrete values
            // so they stay in proportion.
            double modifier = DesignState.GetStrengthModifier(ref modifierInput);
            DesignState.valueY = modifier * DesignState.concreteStrength;
            DesignState.valueX = modifier * DesignState.sqrtStrength;
            // Removes stressScale before GetBaseValue and reapplies it to the result, so
            // GetBaseValue always receives the unscaled input strength.
            var baseStrength = (float)(strength / DesignState2.stressScale);
            DesignState.valueW = DesignFactors.GetBaseValue(ref baseStrength, ref DesignState2.typesN[loadCase]) * DesignState2.stressScale;
            DesignState.layoutType = DesignState2.typesT[loadCase];
            // gridU and gridV each give two covers; index 2 of each goes to the dimensionA side
            // (coverA, coverC) and index 1 to the dimensionZ side (coverZ, coverB).
            DesignState.coverA = DesignState2.gridU[loadCase, 2] * DesignState2.lengthScale;
            DesignState.coverZ = DesignState2.gridU[loadCase, 1] * DesignState2.lengthScale;
            DesignState.coverC = DesignState2.gridV[loadCase, 2] * DesignState2.lengthScale;
            DesignState.coverB = DesignState2.gridV[loadCase, 1] * DesignState2.lengthScale;
            // For layout type 3, the covers along the longer dimension are increased by half the
            // difference between the two dimensions.
            if (DesignState.layoutType == 3)
            {
                if (DesignState.dimensionZ >= DesignState.dimensionA)
                {
                    // Example: dimensionZ 20, dimensionA 16 and coverA 2 give coverZ = 2 + 0.5 * 4
                    // = 4.
                    DesignState.coverZ = DesignState.coverA + 0.5 * (DesignState.dimensionZ - DesignState.dimensionA);
                    DesignState.coverB = DesignState.coverC + 0.5 * (DesignState.dimensionZ - DesignState.dimensionA);
                }
                else
                {
                    // When dimensionA is longer, the Z-side covers first take the A-side values,
                    // and then the A-side covers grow by half the difference.
                    DesignState.coverZ = DesignState.coverA;
                    DesignState.coverB = DesignState.coverC;
                    DesignState.coverA = DesignState.coverZ + 0.5 * (DesignState.dimensionA - DesignState.dimensionZ);
                    DesignState.coverC = DesignState.coverB + 0.5 * (DesignState.dimensionA - DesignState.dimensionZ);
                }
            }

            // Each cover is floored at 0.01 so no later step works with a zero or negative cover.
            if (DesignState.coverA < 0.01)
            {
                DesignState.coverA = 0.01;
            }

            if (DesignState.coverZ < 0.01)
            {
                DesignState.coverZ = 0.01;
            }

            if (DesignState.coverC < 0.01)
            {
                DesignState.coverC = 0.01;
            }

            if (DesignState.coverB < 0.01)
            {
                DesignState.coverB = 0.01;
            }

            // errorCode 5 is set when two opposite covers would meet or overlap across their
            // dimension, with 0.0001 of tolerance; Z-side covers are checked against dimensionZ
            // and A-side covers against dimensionA.
            if (2.0 * DesignState.coverZ > DesignState.dimensionZ - 0.0001)
            {
                DesignState.errorCode = 5;
            }

            if (2.0 * DesignState.coverA > DesignState.dimensionA - 0.0001)
            {
                DesignState.errorCode = 5;
            }

            if (2.0 * DesignState.coverB > DesignState.dimensionZ - 0.0001)
            {
                DesignState.errorCode = 5;
            }

            if (2.0 * DesignState.coverC > DesignState.dimensionA - 0.0001)
            {
                DesignState.errorCode = 5;
            }

            if (DesignState.errorCode == 0)
            {
                // The limits arrive as percentages and are converted to fractions; singlesO
                // converts the result back by multiplying by 100.
                DesignState.ratioMin = DesignState2.valuesR[loadCase] / 100.0;
                DesignState.ratioMax = DesignState2.valuesS[loadCase] / 100.0;
                // Inverted limits set errorCode 6. The forces are still read below, but
                // ComputeStepB and ComputeStepA are then skipped.
                if (DesignState.ratioMin > DesignState.ratioMax)
                {
                    DesignState.errorCode = 6;
                }

                // Clears the flexure outputs so that a skipped step leaves zeros and the first
                // ultimate combination in the stored results.
                DesignState.resultM = 0.0;
                DesignState.resultQ = 0.0;
                DesignState.criticalCombo = DesignState.firstUltimateCombo;
                DesignState.resultS = 0.0;
                DesignState.resultT = 0.0;
                DesignState.criticalAxial = 0.0;
                // PrepareSection runs before the combination loop and ComputeStepB; the section
                // values it sets (such as grossArea and the section fields used by the searches)
                // must be current for this case.
                DesignState.PrepareSection();
                var firstCount = DesignState2.comboCount;
                for (short combo = 1; combo <= firstCount; combo++)
                {
                    // ReadForces fills six quantities for each of the two sides; a return of 1
                    // aborts the whole run with error 6.
                    var failed = DesignState2.forceTable.ReadForces(loadCase, combo, ref axial[1], ref forcesB[1], ref forcesC[1],
                        ref forcesD[1], ref forcesE[1], ref forcesF[1], ref axial[2], ref forcesB[2], ref forcesC[2], ref forcesD[2],
                        ref forcesE[2], ref forcesF[2]);
                    if (failed == 1)
                    {
                        DesignState2.errorMessage = "";
                        Microsoft.VisualBasic.Information.Err().Clear();
                        Microsoft.VisualBasic.Information.Err().Raise(6, null, null, null, null);
                    }

                    for (short side = 1; side <= 2; side++)
                    {
                        // This first pass stores only axial force and the two quantities used for
                        // the angle, all converted with forceScale or momentScale into working
                        // units.
                        DesignState.axialForces[combo, side] = axial[side] * DesignState2.forceScale;
                        DesignState.forcesJ[combo, side] = forcesE[side] * DesignState2.momentScale;
                        DesignState.forcesK[combo, side] = forcesF[side] * DesignState2.momentScale;
                    }

                    if (DesignState2.comboTypes[combo] == 1)
                    {
                        // limitsQ is the larger of 10 and one percent of the side-1 axial
                        // magnitude. Example: an axial force of 2000 gives 20, while 500 keeps 10.
                        DesignState.limitsQ[combo] = 10.0;
                        if (DesignState.limitsQ[combo] < 0.01 * Math.Abs(DesignState.axialForces[combo, 1]))
                        {
                            DesignState.limitsQ[combo] = 0.01 * Math.Abs(DesignState.axialForces[combo, 1]);
                        }

                        for (short side = 1; side <= 2; side++)
                        {
                            // A denominator near zero is replaced by 0.0001 so the arctangent
                            // stays finite. Because the absolute value is taken below, the sign of
                            // the replaced value does not matter.
                            if (Math.Abs(DesignState.forcesK[combo, side]) < 0.0001)
                            {
                                DesignState.forcesK[combo, side] = 0.0001;
                            }

                            // The arctangent of two magnitudes always lies between 0 and pi/2.
                            DesignState.anglesL[combo, side] = Math.Atan(Math.Abs(DesignState.forcesJ[combo, side]) / Math.Abs(DesignState.forcesK[combo, side]));
                        }
                    }
                }

                // ComputeStepB runs before ComputeStepA, and each runs only if no earlier step set
                // errorCode.
                if (DesignState.errorCode == 0)
                {
                    DesignState.ComputeStepB();
                }

                if (DesignState.errorCode == 0)
                {
                    DesignState.ComputeStepA();
                }

                // Results are converted back to input units by dividing by the same scales that
                // were applied on the way in.
                DesignState2.valuesN[loadCase] = DesignState.resultM * DesignState2.valueZ;
                DesignState2.singlesO[loadCase] = (float)(DesignState.resultQ * 100.0);
                DesignState2.indexesP[loadCase] = DesignState.criticalCombo;
                DesignState2.valuesQ2[loadCase] = DesignState.resultS / DesignState2.momentScale;
                DesignState2.valuesR2[loadCase] = DesignState.resultT / DesignState2.momentScale;
                DesignState2.valuesS2[loadCase] = DesignState.criticalAxial / DesignState2.forceScale;
                // The flexure-stage error code is kept in indexesT2; errorCode is cleared after
                // ComputeStepI so the shear stages start fresh.
                DesignState2.indexesT2[loadCase] = DesignState.errorCode;
                DesignState.ComputeStepI();
                DesignState.errorCode = 0;
                var secondCount = DesignState2.comboCount;
                for (short combo = 1; combo <= secondCount; combo++)
                {
                    // The forces are reread so that forcesN and forcesM hold the quantities for
                    // first-direction shear; both sides are stored, but the searches read only
                    // side 1.
                    var failed = DesignState2.forceTable.ReadForces(loadCase, combo, ref axial[1], ref forcesB[1], ref forcesC[1],
                        ref forcesD[1], ref forcesE[1], ref forcesF[1], ref axial[2], ref forcesB[2], ref forcesC[2], ref forcesD[2],
                        ref forcesE[2], ref forcesF[2]);
                    if (failed == 1)
                    {
                        DesignState2.errorMessage = "";
                        Microsoft.VisualBasic.Information.Err().Clear();
                        Microsoft.VisualBasic.Information.Err().Raise(6, null, null, null, null);
                    }

                    for (short side = 1; side <= 2; side++)
                    {
                        DesignState.forcesN[combo, side] = forcesB[side] * DesignState2.forceScale;
                        DesignState.forcesM[combo, side] = forcesD[side] * DesignState2.momentScale;
                    }
                }

                // In the first direction the section width is dimensionA, enlarged by factorP when
                // modeFlag is 1, and the other dimension is dimensionZ.
                DesignState.designFactor = GetReductionFactorX();
                DesignState.primaryDimension = DesignState.dimensionA;
                if (DesignState.modeFlag == 1)
                {
                    DesignState.primaryDimension = DesignState2.factorP * DesignState.primaryDimension;
                }

                DesignState.secondaryDimension = DesignState.dimensionZ;
                // maxSpacing -1 and requiredArea 0 are what the case reports if the search below
                // does not run.
                DesignState.maxSpacing = -1.0;
                DesignState.requiredArea = 0.0;
                DesignState.criticalAxial = 0.0;
                DesignState.criticalMomentV = 0.0;
                DesignState.criticalForceW = 0.0;
                DesignState.criticalCombo = DesignState.firstUltimateCombo;
                byte direction;
                // The first-direction checks run only when flagE is 0; otherwise the reset values
                // above are stored.
                if (DesignState.flagE == 0)
                {
                    direction = 1;
                    // The capacity check comes first; if it sets errorCode 7,
                    // SearchCriticalCaseOne is skipped.
                    CheckShearCapacity(ref direction);
                    if (DesignState.errorCode == 0)
                    {
                        SearchCriticalCaseOne(DesignState2.typesN[loadCase]);
                    }
                }

                DesignState2.valuesU[loadCase] = DesignState.requiredArea * DesignState2.scaleY;
                DesignState2.indexesV[loadCase] = DesignState.criticalCombo;
                DesignState2.valuesW[loadCase] = DesignState.criticalAxial / DesignState2.forceScale;
                DesignState2.valuesX[loadCase] = DesignState.criticalMomentV / DesignState2.momentScale;
                DesignState2.valuesY[loadCase] = DesignState.criticalForceW / DesignState2.forceScale;
                DesignState2.valuesZ[loadCase] = DesignState.maxSpacing / DesignState2.lengthScale;
                // codesO is rewritten after the second direction, so the final value reflects the
                // later stage.
                DesignState2.codesO[loadCase] = DesignState.errorCode;
                var thirdCount = DesignState2.comboCount;
                // The third pass refreshes only forcesN, so forcesM keeps the values loaded for
                // the first direction.
                for (short combo = 1; combo <= thirdCount; combo++)
                {
                    var failed = DesignState2.forceTable.ReadForces(loadCase, combo, ref axial[1], ref forcesB[1], ref forcesC[1],
                        ref forcesD[1], ref forcesE[1], ref forcesF[1], ref axial[2], ref forcesB[2], ref forcesC[2], ref forcesD[2],
                        ref forcesE[2], ref forcesF[2]);
                    if (failed == 1)
                    {
                        DesignState2.errorMessage = "";
                        Microsoft.VisualBasic.Information.Err().Clear();
                        Microsoft.VisualBasic.Information.Err().Raise(6, null, null, null, null);
                    }

                    for (short side = 1; side <= 2; side++)
                    {
                        DesignState.forcesN[combo, side] = forcesC[side] * DesignState2.forceScale;
                    }
                }

                // The second direction swaps the roles of the two dimensions, with factorP applied
                // under the same modeFlag rule.
                DesignState.designFactor = GetReductionFactorY();
                DesignState.primaryDimension = DesignState.dimensionZ;
                if (DesignState.modeFlag == 1)
                {
                    DesignState.primaryDimension = DesignState2.factorP * DesignState.primaryDimension;
                }

                DesignState.secondaryDimension = DesignState.dimensionA;
                DesignState.maxSpacing = -1.0;
                DesignState.requiredArea = 0.0;
                DesignState.criticalAxial = 0.0;
                DesignState.criticalMomentV = 0.0;
                DesignState.criticalForceW = 0.0;
                DesignState.criticalCombo = DesignState.firstUltimateCombo;
                // errorCode is not cleared between directions, so an error 7 from the first
                // direction also skips both second-direction checks.
                if (DesignState.errorCode == 0)
                {
                    direction = 0;
                    // Direction 0 makes a failed check set errorCode 8 instead of 7.
                    CheckShearCapacity(ref direction);
                }

                if (DesignState.errorCode == 0)
                {
                    SearchCriticalCaseOne(DesignState2.typesN[loadCase]);
                }

                DesignState2.valuesA[loadCase] = DesignState.requiredArea * DesignState2.scaleY;
                DesignState2.indexesB[loadCase] = DesignState.criticalCombo;
                DesignState2.valuesC[loadCase] = DesignState.criticalAxial / DesignState2.forceScale;
                DesignState2.valuesD[loadCase] = DesignState.criticalMomentV / DesignState2.momentScale;
                DesignState2.valuesE[loadCase] = DesignState.criticalForceW / DesignState2.forceScale;
                DesignState2.valuesF[loadCase] = DesignState.maxSpacing / DesignState2.lengthScale;
                DesignState2.codesO[loadCase] = DesignState.errorCode;
                var fourthCount = DesignState2.comboCount;
                // The last pass fills forcesO and forcesP from the same two sources used for
                // forcesN in the two shear directions.
                for (short combo = 1; combo <= fourthCount; combo++)
                {
                    var failed = DesignState2.forceTable.ReadForces(loadCase, combo, ref axial[1], ref forcesB[1], ref forcesC[1],
                        ref forcesD[1], ref forcesE[1], ref forcesF[1], ref axial[2], ref forcesB[2], ref forcesC[2], ref forcesD[2],
                        ref forcesE[2], ref forcesF[2]);
                    if (failed == 1)
                    {
                        DesignState2.errorMessage = "";
                        Microsoft.VisualBasic.Information.Err().Clear();
                        Microsoft.VisualBasic.Information.Err().Raise(6, null, null, null, null);
                    }

                    for (short side = 1; side <= 2; side++)
                    {
                        DesignState.forcesO[combo, side] = forcesB[side] * DesignState2.forceScale;
                        DesignState.forcesP[combo, side] = forcesC[side] * DesignState2.forceScale;
                    }
                }

                // Clears the torsion outputs so they stay zero when an earlier error skips
                // SearchCriticalCaseTwo.
                DesignState.requiredAreaO = 0.0;
                DesignState.resultP = 0.0;
                if (DesignState.errorCode == 0)
                {
                    SearchCriticalCaseTwo();
                }

                DesignState2.valuesG[loadCase] = DesignState.requiredAreaO * DesignState2.scaleY;
                DesignState2.valuesH2[loadCase] = DesignState.resultP * DesignState2.valueZ;
                // criticalCombo and the other critical fields come from whichever search last
                // wrote them.
                DesignState2.indexesI[loadCase] = DesignState.criticalCombo;
                DesignState2.valuesJ[loadCase] = DesignState.criticalAxial / DesignState2.forceScale;
                DesignState2.valuesK2[loadCase] = DesignState.criticalMomentV / DesignState2.momentScale;
                DesignState2.valuesRL[loadCase] = DesignState.criticalForceW / DesignState2.forceScale;
                DesignState2.valuesN2[loadCase] = DesignState.maxSpacing / DesignState2.lengthScale;
            }
            else
            {
                // When the cover checks fail, only the two error-code arrays change; all other
                // results keep their reset values.
                DesignState2.indexesT2[loadCase] = DesignState.errorCode;
                DesignState2.codesO[loadCase] = DesignState.errorCode;
            }
        }
    }

    /// <summary>
    /// Scans the ultimate combinations for the largest required reinforcement area in the current
    /// direction, combining a shear part and twice a torsion part, and records that combination's
    /// forces and spacing. requiredArea starts at -1, and a combination with no demand keeps area
    /// -2, so it never wins. materialType is not read in the body. If at least one combination
    /// produces an area, the result is raised to a minimum; otherwise requiredArea becomes 0.
    /// </summary>
    public static void SearchCriticalCaseOne(byte materialType)
    {
        DesignState.requiredArea = -1.0;
        DesignState.maxSpacing = -1.0;
        // The critical values start from the side-1 values of the first ultimate combination, so
        // they remain when no combination produces an area.
        DesignState.criticalAxial = DesignState.axialForces[DesignState.firstUltimateCombo, 1];
        DesignState.criticalMomentV = Math.Abs(DesignState.forcesM[DesignState.firstUltimateCombo, 1]);
        DesignState.criticalForceW = Math.Abs(DesignState.forcesN[DesignState.firstUltimateCombo, 1]);
        DesignState.criticalCombo = DesignState.firstUltimateCombo;
        // These capacities are loop-invariant and are computed once; the per-combination axial
        // reduction scales them inside the loop.
        var shearCapacity = DesignState2.factorQ * DesignState.valueW * DesignState.primaryDimension * DesignState.designFactor;
        var sqrtCapacity = DesignState2.factorQ * DesignState.sqrtStrength * DesignState.primaryDimension * DesignState.designFactor;
        var torsionCapacity = DesignState2.factorQ * DesignState.valueW * Math.Pow(DesignState.sectionJ, 2.0) / DesignState.sectionK;
        double reduction;
        var comboCount = DesignState2.comboCount;
        for (short combo = 1; combo <= comboCount; combo = (short)unchecked(combo + 1))
        {
            if (DesignState2.comboTypes[combo] != 1)
            {
                continue;
            }

            var area = -2.0;
            var spacing = -1.0;
            var axialForce = DesignState.axialForces[combo, 1];
            var shear = Math.Abs(DesignState.forcesN[combo, 1]);
            var moment = Math.Abs(DesignState.forcesM[combo, 1]);
            // Non-negative axial force lowers the factor and negative axial force raises it.
            // Example: with grossArea 100, an axial force of 1000 gives 1 - 1000 / 50000 = 0.98,
            // and -1000 gives 1 + 1000 / 200000 = 1.005.
            if (axialForce >= 0.0)
            {
                reduction = 1.0 - Math.Abs(axialForce) / (500.0 * DesignState.grossArea);
            }
            else
            {
                reduction = 1.0 + Math.Abs(axialForce) / (2000.0 * DesignState.grossArea);
            }

            // The factor is floored at zero once axial force reaches 500 times grossArea.
            if (reduction < 0.0)
            {
                reduction = 0.0;
            }

            var concreteShear = 2.0 * reduction * shearCapacity;
            var threshold = 0.5;
            // Shear reinforcement is needed only above half of concreteShear; otherwise area stays
            // -2 and spacing stays -1.
            if (shear > threshold * concreteShear)
            {
                var excessShear = shear - concreteShear;
                if (excessShear <= 0.0)
                {
                    excessShear = 0.0;
                }

                // Excess shear up to four times sqrtCapacity allows a spacing of half the design
                // factor, capped at 24; larger excess halves both the spacing and the cap.
                var spacingLimit = 4.0 * sqrtCapacity;
                if (excessShear <= spacingLimit)
                {
                    spacing = 0.5 * DesignState.designFactor;
                    if (spacing > 24.0)
                    {
                        spacing = 24.0;
                    }
                }
                else if (excessShear > spacingLimit)
                {
                    spacing = 0.25 * DesignState.designFactor;
                    if (spacing > 12.0)
                    {
                        spacing = 12.0;
                    }
                }

                // The shear area is the excess shear divided by factorQ times the shear yield
                // strength times the design factor; it is zero when excess shear is zero.
                area = excessShear / (DesignState2.factorQ * DesignState.shearYieldStrength * DesignState.designFactor);
            }

            double torsionArea = 0;
            // The torsion reduction uses the signed axial force, so a negative force raises it
            // above 1. It is zero when the value is at or below 1E-05, and its square root
            // otherwise. Example: zero axial force gives 1.
            reduction = 1.0 - axialForce / (4.0 * DesignState.valueW * DesignState.grossArea);
            if (reduction <= 1E-05)
            {
                reduction = 0.0;
            }
            else
            {
                reduction = Math.Sqrt(reduction);
            }

            var torsionLimit = reduction * torsionCapacity;
            // Torsion adds demand only above the reduced threshold; area is first raised from -2
            // to 0 so a combination with torsion but no shear demand is still counted.
            if (moment > torsionLimit)
            {
                if (area < 0.0)
                {
                    area = 0.0;
                }

                var leverArm = 0.85 * DesignState.sectionI;
                torsionArea = moment / (2.0 * DesignState2.factorQ * leverArm * DesignState.shearYieldStrength);
                // Spacing is set to 0.125 times sectionH when none was set or when it is larger,
                // then capped at 12.
                if (spacing < 0.0 | spacing > 0.125 * DesignState.sectionH)
                {
                    spacing = 0.125 * DesignState.sectionH;
                }

                if (spacing > 12.0)
                {
                    spacing = 12.0;
                }
            }

            // The torsion area is added twice to the shear area. A combination replaces the
            // current one only when its area is strictly larger, so ties keep the earlier
            // combination.
            area += 2.0 * torsionArea;
            if (area <= DesignState.requiredArea)
            {
                continue;
            }

            DesignState.criticalAxial = axialForce;
            DesignState.criticalMomentV = moment;
            DesignState.criticalForceW = shear;
            DesignState.criticalCombo = combo;
            DesignState.requiredArea = area;
            DesignState.maxSpacing = spacing;
        }

        // The minimum applies whenever some combination produced an area, even zero. Example:
        // valueW 40 gives 0.75 * 40 = 30, which is raised to 50, so the minimum is 50 *
        // primaryDimension / shearYieldStrength.
        if (DesignState.requiredArea > -0.0001)
        {
            reduction = 0.75 * DesignState.valueW;
            if (reduction < 50.0)
            {
                reduction = 50.0;
            }

            var minimumArea = reduction * DesignState.primaryDimension / DesignState.shearYieldStrength;
            if (DesignState.requiredArea < minimumArea)
            {
                DesignState.requiredArea = minimumArea;
            }
        }
        else
        {
            DesignState.requiredArea = 0.0;
        }
    }

    /// <summary>
    /// Searches the ultimate combinations whose side-1 moment exceeds the reduced torsion
    /// threshold. For the one with the largest area it records the transverse area in
    /// requiredAreaO, a longitudinal area in resultP and a spacing. criticalCombo is not reset
    /// here, so when no combination qualifies the caller stores the combination left by the
    /// previous search, along with spacing -1 and zero areas.
    /// </summary>
    public static void SearchCriticalCaseTwo()
    {
        DesignState.requiredAreaO = -1.0;
        DesignState.maxSpacing = -1.0;
        DesignState.criticalAxial = DesignState.axialForces[DesignState.firstUltimateCombo, 1];
        DesignState.criticalMomentV = Math.Abs(DesignState.forcesM[DesignState.firstUltimateCombo, 1]);
        DesignState.criticalForceW = Math.Abs(DesignState.forcesN[DesignState.firstUltimateCombo, 1]);
        DesignState.resultP = 0.0;
        // Same threshold as in SearchCriticalCaseOne; smallerDimension is the lesser of the two
        // section dimensions and feeds the longitudinal minimum.
        var torsionCapacity = DesignState2.factorQ * DesignState.valueW * Math.Pow(DesignState.sectionJ, 2.0) / DesignState.sectionK;
        var smallerDimension = DesignState.dimensionA;
        if (smallerDimension > DesignState.dimensionZ)
        {
            smallerDimension = DesignState.dimensionZ;
        }

        var comboCount = DesignState2.comboCount;
        for (short combo = 1; combo <= comboCount; combo = (short)unchecked(combo + 1))
        {
            if (DesignState2.comboTypes[combo] != 1)
            {
                continue;
            }

            var area = -2.0;
            var axialForce = DesignState.axialForces[combo, 1];
            var moment = Math.Abs(DesignState.forcesM[combo, 1]);
            // The reduction is computed in single precision, unlike the double-precision version
            // in SearchCriticalCaseOne, so results may differ slightly in the last digits.
            var reduction = (float)(1.0 - axialForce / (4.0 * DesignState.valueW * DesignState.grossArea));
            if (reduction <= 1E-05)
            {
                reduction = 0f;
            }
            else
            {
                reduction = (float)Math.Sqrt(reduction);
            }

            var torsionLimit = reduction * torsionCapacity;
            // Combinations at or below the threshold are skipped and cannot become critical.
            if (!(moment > torsionLimit))
            {
                continue;
            }

            var leverArm = 0.85 * DesignState.sectionI;
            area = moment / (2.0 * DesignState2.factorQ * leverArm * DesignState.shearYieldStrength);
            double spacing;
            // Spacing is 0.125 times sectionH, capped at 12; no shear spacing takes part here.
            if ((spacing = 0.125 * DesignState.sectionH) > 12.0)
            {
                spacing = 12.0;
            }

            // The longitudinal area scales the transverse area by sectionH and the ratio of shear
            // to flexural yield strength. It is then raised to the minimum below, which becomes
            // negative for wide sections and then has no effect.
            var longitudinalArea = (float)(area * DesignState.sectionH * DesignState.shearYieldStrength / DesignState.yieldStrength);
            var minimumArea = 5.0 * DesignState.valueW * DesignState.sectionJ / DesignState.yieldStrength - 25.0 * smallerDimension * DesignState.sectionH / DesignState.yieldStrength;
            if (longitudinalArea < minimumArea)
            {
                longitudinalArea = (float)minimumArea;
            }

            // Only a strictly larger area replaces the current result, so the first qualifying
            // combination wins ties.
            if (!(area > DesignState.requiredAreaO))
            {
                continue;
            }

            DesignState.criticalAxial = axialForce;
            DesignState.criticalMomentV = moment;
            // No shear quantity is tracked in this search, so the reported shear is zero.
            DesignState.criticalForceW = 0;
            DesignState.criticalCombo = combo;
            DesignState.requiredAreaO = area;
            DesignState.resultP = longitudinalArea;
            DesignState.maxSpacing = spacing;
        }

        // A requiredAreaO still at -1 means no combination exceeded the threshold, and it is
        // reported as 0.
        if (DesignState.requiredAreaO < 0.0)
        {
            DesignState.requiredAreaO = 0.0;
        }
    }

    /// <summary>
    /// Finds the ultimate combination with the highest ratio of combined stress to capacity in the
    /// current direction and records its forces as critical, with zero area and spacing. A ratio
    /// above 1.00001 sets errorCode 7 when direction is 1 and 8 otherwise. Example: shear stress 3
    /// and torsion stress 4 combine to 5; against a capacity of 4 the ratio is 1.25, so the error
    /// is set.
    /// </summary>
    private static void CheckShearCapacity(ref byte direction)
    {
        // The concrete term is scaled per combination by the axial reduction; the sqrtStrength
        // term is added unchanged.
        var concreteCapacity = 2.0 * DesignState2.factorQ * DesignState.valueW;
        var steelCapacity = 8.0 * DesignState2.factorQ * DesignState.sqrtStrength;
        var maxRatio = -1.0;
        var comboCount = DesignState2.comboCount;
        for (short combo = 1; combo <= comboCount; combo = (short)unchecked(combo + 1))
        {
            if (DesignState2.comboTypes[combo] != 1)
            {
                continue;
            }

            var axialForce = DesignState.axialForces[combo, 1];
            var shear = Math.Abs(DesignState.forcesN[combo, 1]);
            var moment = Math.Abs(DesignState.forcesM[combo, 1]);
            double reduction;
            // Same axial factor as in SearchCriticalCaseOne: non-negative axial force lowers it,
            // negative axial force raises it, and it is floored at zero.
            if (axialForce >= 0.0)
            {
                reduction = 1.0 - Math.Abs(axialForce) / (500.0 * DesignState.grossArea);
            }
            else
            {
                reduction = 1.0 + Math.Abs(axialForce) / (2000.0 * DesignState.grossArea);
            }

            if (reduction < 0.0)
            {
                reduction = 0.0;
            }

            var capacity = reduction * concreteCapacity + steelCapacity;
            // Shear stress uses the section width times the design factor; torsion stress uses
            // sectionH over 1.7 times sectionI squared; the two are combined as the root of the
            // sum of squares.
            var shearStress = shear / (DesignState.primaryDimension * DesignState.designFactor);
            var torsionStress = moment * DesignState.sectionH / (1.7 * DesignState.sectionI * DesignState.sectionI);
            var combinedStress = Math.Sqrt(shearStress * shearStress + torsionStress * torsionStress);
            var ratio = combinedStress / capacity;
            // maxRatio starts at -1, so the first ultimate combination always becomes critical;
            // later ones replace it only with a strictly higher ratio.
            if (ratio > maxRatio)
            {
                maxRatio = ratio;
                DesignState.maxSpacing = 0.0;
                DesignState.requiredArea = 0.0;
                DesignState.criticalAxial = axialForce;
                DesignState.criticalMomentV = moment;
                DesignState.criticalForceW = shear;
                DesignState.criticalCombo = combo;
            }
        }

        // A ratio up to 1.00001 passes, which absorbs rounding just above 1.
        if (!(maxRatio > 1.00001))
        {
            return;
        }

        if (direction == 1)
        {
            DesignState.errorCode = 7;
        }
        else
        {
            DesignState.errorCode = 8;
        }
    }

    /// <summary>
    /// Returns factorX, which becomes designFactor for the first shear direction and multiplies the
    /// width in its capacities and stresses.
    /// </summary>
    public static double GetReductionFactorX()
    {
        return DesignState.factorX;
    }

    /// <summary>
    /// Returns factorY, used in the same way for the second shear direction.
    /// </summary>
    public static double GetReductionFactorY()
    {
        return DesignState.factorY;
    }
}
