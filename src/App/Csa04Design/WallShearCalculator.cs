/*
 * Computes governing shear and torsion reinforcement demands, peak section responses and a shear
 * stress ratio check for a section whose properties and per-case forces sit in SectionSolver
 * static fields. FindGoverningShearSection and ComputeTotalSectionDemand start their governing
 * values from case SectionSolver.Flag and replace them with any level-1 case that exceeds the
 * running maximum. ComputeTotalSectionDemand calls FindPeakSectionResponses and sums its four
 * peaks into TotalDemand. CheckShearCapacity writes Status only when the ratio is exceeded. The
 * methods share GoverningIndex, Margin, Tolerance and GoverningSpacing, so the last one called
 * decides what those fields hold.
 */
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System;

namespace App.Csa04Design
{
  /// <summary>
  /// Each pass scans load cases 1..CombinationCount, skipping any whose CombinationLevels entry is not 1,
  /// and writes its result into shared SectionSolver fields.
  /// </summary>
  internal sealed class WallShearCalculator
  {
    /// <summary>
    /// RequiredShearArea starts at −1, so a case takes over only when it needs shear or torsion
    /// steel (a total of at least 0). If no case does, the result is set to 0.
    /// </summary>
    public static void FindGoverningShearSection(byte option)
    {
      SectionSolver.RequiredShearArea = -1.0;
      SectionSolver.GoverningSpacing = -1.0;
      SectionSolver.GoverningAxial = SectionSolver.Strains[SectionSolver.Flag, 1];
      SectionSolver.Margin = Math.Abs(SectionSolver.TorsionForces[SectionSolver.Flag, 1]);
      SectionSolver.Tolerance = Math.Abs(SectionSolver.ShearForces[SectionSolver.Flag, 1]);
      SectionSolver.GoverningIndex = SectionSolver.Flag;
      // With ShearFactor 500, sizeFactor is 230 / 1500 ≈ 0.153. Shear at or below the resulting
      // concreteShear needs no shear steel.
      double sizeFactor = 230.0 / (1000.0 + SectionSolver.ShearFactor);
      double concreteShear = sizeFactor * SectionSolver.Pressure * SectionSolver.WebWidth * SectionSolver.ShearFactor;
      double reducedShear = 0.18 * SectionSolver.Pressure * SectionSolver.WebWidth * SectionSolver.ShearFactor;
      double spacingShearLimit = 0.125 * SectionSolver.Moment * SectionSolver.WebWidth * SectionSolver.ShearFactor;
      double crackingTorsion = 0.38 * SectionSolver.Mass * Math.Pow(SectionSolver.Energy, 2.0) / SectionSolver.Length;
      double torsionThreshold = 0.25 * crackingTorsion;
      // 35° in radians; cot 35° ≈ 1.428 divides the torsion steel requirement below.
      double angle = 35.0 * DesignModule.Pi / 180.0;
      double cotAngle = 1.0 / Math.Tan(angle);
      // Example: ShearFactor 1000 gives 700, capped at 600, so reducedSpacing is 300.
      double maxSpacing = 0.7 * SectionSolver.ShearFactor;
      if (maxSpacing > 600.0)
        maxSpacing = 600.0;
      double reducedSpacing = maxSpacing / 2.0;
      double enclosedArea = 0.85 * SectionSolver.SectionArea;
      short count = DesignModule.CombinationCount;
      // Arrays are indexed from 1. The checked increment throws OverflowException if
      // CombinationCount is short.MaxValue.
      for (short index = 1; index <= count; index = checked((short)(index + 1)))
      {
        if (DesignModule.CombinationLevels[index] == 1)
        {
          // −2 marks "no requirement": with torsionArea 0 the total stays −2, which cannot beat
          // the −1 start.
          double required = -2.0;
          double spacing = -1.0;
          double axial = SectionSolver.Strains[index, 1];
          double shear = Math.Abs(SectionSolver.ShearForces[index, 1]);
          double torsion = Math.Abs(SectionSolver.TorsionForces[index, 1]);
          if (shear > concreteShear)
          {
            // Shear between concreteShear and reducedShear yields a required area of 0, yet the
            // case still counts and sets a spacing.
            double excessShear = shear - reducedShear;
            if (excessShear <= 0.0)
              excessShear = 0.0;
            // IIf evaluates both branches before choosing. The halved spacing applies when shear
            // passes spacingShearLimit or torsion passes its threshold.
            double shearSpacing = Microsoft.VisualBasic.CompilerServices.Conversions.ToDouble(Microsoft.VisualBasic.Interaction.IIf(shear > spacingShearLimit | torsion > torsionThreshold, (object)reducedSpacing, (object)maxSpacing));
            double shearArea = excessShear / (SectionSolver.Ratio * SectionSolver.ShearFactor);
            required = shearArea;
            spacing = shearSpacing;
          }
          double torsionArea = 0.0;
          if (torsion > torsionThreshold)
          {
            // Torsion alone raises required from −2 to 0, so the total reflects only torsion.
            // Spacing falls back to reducedSpacing when shear did not set one.
            if (required < 0.0)
              required = 0.0;
            double torsionRequirement = torsion / (2.0 * enclosedArea * SectionSolver.Ratio * cotAngle);
            torsionArea = torsionRequirement;
            if (spacing < 0.0)
              spacing = reducedSpacing;
          }
          // The torsion area is counted twice on top of the shear area.
          double total = required + 2.0 * torsionArea;
          if (total > SectionSolver.RequiredShearArea)
          {
            SectionSolver.GoverningAxial = axial;
            SectionSolver.Margin = torsion;
            SectionSolver.Tolerance = shear;
            SectionSolver.GoverningIndex = index;
            SectionSolver.RequiredShearArea = total;
            SectionSolver.GoverningSpacing = spacing;
          }
        }
      }
      // Any value above −0.0001 means some case qualified; the result is then raised to at least
      // minimumArea.
      if (SectionSolver.RequiredShearArea > -1.0 / 10000.0)
      {
        double minimumArea = 0.06 * Math.Sqrt(SectionSolver.Spacing) * SectionSolver.WebWidth / (SectionSolver.Ratio / DesignModule.SteelFactor);
        if (SectionSolver.RequiredShearArea < minimumArea)
          SectionSolver.RequiredShearArea = minimumArea;
      }
      else
        SectionSolver.RequiredShearArea = 0.0;
    }

    /// <summary>
    /// Peaks restart at 0 with indexes at Flag, so an index stays at Flag when no case gives a
    /// positive value. Both members of each pair receive equal values, so Moment2 equals Momentum
    /// and Inertia equals Torque.
    /// </summary>
    public static void FindPeakSectionResponses()
    {
      SectionSolver.Moment2 = 0.0;
      SectionSolver.Momentum = 0.0;
      SectionSolver.Inertia = 0.0;
      SectionSolver.Torque = 0.0;
      SectionSolver.CountA = SectionSolver.Flag;
      SectionSolver.CountB = SectionSolver.Flag;
      SectionSolver.CountC = SectionSolver.Flag;
      SectionSolver.CountD = SectionSolver.Flag;
      double angle = 35.0 * DesignModule.Pi / 180.0;
      double cotAngle = 1.0 / Math.Tan(angle);
      // Shape 1 scales Width, and Height below, by 0.8; any other shape uses them unchanged.
      double widthFactor = Microsoft.VisualBasic.CompilerServices.Conversions.ToDouble(Operators.MultiplyObject(Microsoft.VisualBasic.Interaction.IIf(SectionSolver.Shape == 1, (object)0.8, (object)1.0), (object)SectionSolver.Width));
      double heightFactor = Microsoft.VisualBasic.CompilerServices.Conversions.ToDouble(Operators.MultiplyObject(Microsoft.VisualBasic.Interaction.IIf(SectionSolver.Shape == 1, (object)0.8, (object)1.0), (object)SectionSolver.Height));
      double torsionFactor = 0.45 * SectionSolver.Perimeter / (1.7 * SectionSolver.SectionArea);
      double primaryLimit = 0.18 * SectionSolver.Pressure * widthFactor * SectionSolver.PrimaryFactor;
      double secondaryLimit = 0.18 * SectionSolver.Pressure * heightFactor * SectionSolver.SecondaryFactor;
      double crackingTorsion = 0.38 * SectionSolver.Mass * Math.Pow(SectionSolver.Energy, 2.0) / SectionSolver.Length;
      double torsionThreshold = 0.25 * crackingTorsion;
      short count = DesignModule.CombinationCount;
      for (short index = 1; index <= count; index = checked((short)(index + 1)))
      {
        if (DesignModule.CombinationLevels[index] == 1)
        {
          double primary = 0.0;
          double primaryCopy = 0.0;
          // Values are narrowed to float before the comparisons, losing precision.
          float residual = (float)Math.Abs(SectionSolver.ResidualY[index, 1]);
          float weight = (float)Math.Abs(SectionSolver.Weights[index, 1]);
          float torsion = (float)Math.Abs(SectionSolver.TorsionForces[index, 1]);
          double sumSquares = 0.0;
          // weight − 0.5(weight − limit) is the midpoint of weight and limit. For weight 100 and
          // limit 60 this gives 80, squared 6400.
          if (weight > secondaryLimit)
            sumSquares = Math.Pow(weight - 0.5 * (weight - secondaryLimit), 2.0);
          if (torsion > torsionThreshold)
            sumSquares += Math.Pow(torsionFactor * torsion, 2.0);
          double combined = cotAngle * Math.Sqrt(sumSquares) / SectionSolver.Thickness;
          double combinedCopy = combined;
          // The residual term contributes only when Variant is 0.
          if (SectionSolver.Variant == 0 && residual > primaryLimit)
          {
            double primaryArea = cotAngle * (residual - 0.5 * (residual - primaryLimit)) / SectionSolver.Thickness;
            primary = primaryArea;
            primaryCopy = primaryArea;
          }
          if (primary > SectionSolver.Moment2)
          {
            SectionSolver.Moment2 = primary;
            SectionSolver.CountA = index;
          }
          if (primaryCopy > SectionSolver.Momentum)
          {
            SectionSolver.Momentum = primaryCopy;
            SectionSolver.CountB = index;
          }
          if (combined > SectionSolver.Inertia)
          {
            SectionSolver.Inertia = combined;
            SectionSolver.CountC = index;
          }
          if (combinedCopy > SectionSolver.Torque)
          {
            SectionSolver.Torque = combinedCopy;
            SectionSolver.CountD = index;
          }
        }
      }
    }

    /// <summary>
    /// GoverningIndex is not reset here, so it keeps its earlier value when no case exceeds the
    /// torsion threshold, while the other governing fields come from Flag.
    /// </summary>
    public static void ComputeTotalSectionDemand()
    {
      SectionSolver.RequiredTorsionArea = -1.0;
      SectionSolver.GoverningSpacing = -1.0;
      SectionSolver.GoverningAxial = SectionSolver.Strains[SectionSolver.Flag, 1];
      SectionSolver.Margin = Math.Abs(SectionSolver.TorsionForces[SectionSolver.Flag, 1]);
      SectionSolver.Tolerance = Math.Abs(SectionSolver.ShearForces[SectionSolver.Flag, 1]);
      SectionSolver.TotalDemand = 0.0;
      double crackingTorsion = 0.38 * SectionSolver.Mass * Math.Pow(SectionSolver.Energy, 2.0) / SectionSolver.Length;
      double torsionThreshold = 0.25 * crackingTorsion;
      double angle = 35.0 * DesignModule.Pi / 180.0;
      double cotAngle = 1.0 / Math.Tan(angle);
      double enclosedArea = 0.85 * SectionSolver.SectionArea;
      short count = DesignModule.CombinationCount;
      for (short index = 1; index <= count; index = checked((short)(index + 1)))
      {
        if (DesignModule.CombinationLevels[index] == 1)
        {
          double axial = SectionSolver.Strains[index, 1];
          double torsion = Math.Abs(SectionSolver.TorsionForces[index, 1]);
          double shear = Math.Abs(SectionSolver.ShearForces[index, 1]);
          if (torsion > torsionThreshold)
          {
            double requirement = torsion / (2.0 * enclosedArea * SectionSolver.Ratio * cotAngle);
            if (requirement > SectionSolver.RequiredTorsionArea)
            {
              SectionSolver.GoverningAxial = axial;
              SectionSolver.Margin = torsion;
              SectionSolver.Tolerance = shear;
              SectionSolver.GoverningIndex = index;
              SectionSolver.RequiredTorsionArea = requirement;
              SectionSolver.GoverningSpacing = 0.0;
            }
          }
        }
      }
      if (SectionSolver.RequiredTorsionArea < 0.0)
        SectionSolver.RequiredTorsionArea = 0.0;
      // The peak search touches only Moment2, Momentum, Inertia, Torque and their indexes, so it
      // does not disturb the torsion result above.
      WallShearCalculator.FindPeakSectionResponses();
      // Since the pairs are equal, this is 2 × (Inertia + Moment2). For example, Inertia 3 and
      // Moment2 1 give 8.
      SectionSolver.TotalDemand = SectionSolver.Inertia + SectionSolver.Torque + SectionSolver.Moment2 + SectionSolver.Momentum;
    }

    /// <summary>
    /// option is read, not written. If no case is at level 1, maxRatio stays −1 and nothing is
    /// written.
    /// </summary>
    public static void CheckShearCapacity(ref byte option)
    {
      double stressLimit = 0.25 * SectionSolver.Spacing;
      double maxRatio = -1.0;
      short count = DesignModule.CombinationCount;
      for (short index = 1; index <= count; index = checked((short)(index + 1)))
      {
        if (DesignModule.CombinationLevels[index] == 1)
        {
          double shear = Math.Abs(SectionSolver.ShearForces[index, 1]);
          double torsion = Math.Abs(SectionSolver.TorsionForces[index, 1]);
          double shearStress = shear / (SectionSolver.WebWidth * SectionSolver.ShearFactor);
          double torsionStress = torsion * SectionSolver.Perimeter / (1.7 * SectionSolver.SectionArea * SectionSolver.SectionArea);
          // SectionType 3 combines the stresses as a square root of squares, and other types add
          // them. Stresses 3 and 4 give 5 or 7; with Spacing 30 the limit is 7.5, so the ratios
          // are 0.667 and 0.933.
          double combinedStress = SectionSolver.SectionType != 3 ? shearStress + torsionStress : Math.Sqrt(shearStress * shearStress + torsionStress * torsionStress);
          double ratio = combinedStress / stressLimit;
          if (ratio > maxRatio)
          {
            maxRatio = ratio;
            SectionSolver.GoverningSpacing = 0.0;
            SectionSolver.RequiredShearArea = 0.0;
            SectionSolver.GoverningAxial = 0.0;
            SectionSolver.Margin = torsion;
            SectionSolver.Tolerance = shear;
            SectionSolver.GoverningIndex = index;
          }
        }
      }
      // The small tolerance above 1 lets ratios at the limit pass; Status is left unchanged when
      // the check passes.
      if (maxRatio <= 1.00001)
        return;
      if (option == 1)
        SectionSolver.Status = 7;
      else
        SectionSolver.Status = 8;
    }

    /// <summary>
    /// Plain read-throughs of the shared factors, with no computation.
    /// </summary>
    public static double GetPrimaryFactor() => SectionSolver.PrimaryFactor;

    public static double GetSecondaryFactor() => SectionSolver.SecondaryFactor;
  }
}
