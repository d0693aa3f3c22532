using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Diagnostics;
using System.Linq.Expressions;
using Numerics;
using MeldaZa.Kernel.CoreAssets.Engine.Wall.DataClasses.Model;
using MeldaZa.Kernel.CoreAssets.Engine.Wall.DataClasses.Results;
using DesignOptions = MeldaZa.Kernel.CoreAssets.Engine.Wall.DataClasses.Model.DesignOptions;



namespace MeldaZa.Kernel.CoreAssets.Engine.Wall.Business
{
    sealed class TextReportGenerator
    {
        /// <summary>
        /// Unit conversion class
        /// </summary>
        private static class UnitSystem2
        {
            /// <summary>
            /// Unit indexes
            /// </summary>
            public enum UnitType2
            {
                Feet = 0,
                Inches = 1,
                Psi = 2,
                Ksi = 3,
                Ksf = 4,
                Kips = 5,
                Pcf = 6,
                Klf = 7,
                KipFootPerRadian = 8,
                KipsPerInch = 9,
                Psf = 10,
                KipFeet = 11,
                Kcf = 12,
                SquareInches = 13,
                QuarticInches = 14,
                KipFeetPerFoot = 15,
                SquareInchesPerFoot = 16
            }

            /// <summary>
            /// Unit data structure
            /// </summary>
            public struct UnitInfo
            {
                public string ImperialName;
                public string MetricName;

                public UnitType2 unit;

                public float convFactor1;
                public float ImperialInverseFactor;
                public float MetricFactor;
            }

            private static readonly UnitInfo[] _unitData = new UnitInfo[]
            {
                new UnitInfo
                {
                    ImperialName = "ft",
                    MetricName = "m",
                    unit = UnitType2.Feet,

                    convFactor1 = 12f,
                    ImperialInverseFactor = 39.37008f,
                    MetricFactor = 0.3048f
                },

                new UnitInfo
                {
                    ImperialName = "in",
                    MetricName = "mm",
                    unit = UnitType2.Inches,

                    convFactor1 = 1f,
                    ImperialInverseFactor = 0.03937008f,
                    MetricFactor = 25.4f
                },

                new UnitInfo
                {
                    ImperialName = "psi",
                    MetricName = "MPa",
                    unit = UnitType2.Psi,

                    convFactor1 = 1f,
                    ImperialInverseFactor = 145.03772f,
                    MetricFactor = 0.006894758f
                },

                new UnitInfo
                {
                    ImperialName = "ksi",
                    MetricName = "MPa",
                    unit = UnitType2.Ksi,

                    convFactor1 = 1000f,
                    ImperialInverseFactor = 145037.72f,
                    MetricFactor = 6.894758f
                },

                new UnitInfo
                {
                    ImperialName = "ksf",
                    MetricName = "kN/m^2",
                    unit = UnitType2.Ksf,

                    convFactor1 = 6.9444447f,
                    ImperialInverseFactor = 0.14503773f,
                    MetricFactor = 47.880264f
                },

                new UnitInfo
                {
                    ImperialName = "kips",
                    MetricName = "kN",
                    unit = UnitType2.Kips,

                    convFactor1 = 1000f,
                    ImperialInverseFactor = 224.80902f,
                    MetricFactor = 4.448222f
                },

                new UnitInfo
                {
                    ImperialName = "pcf",
                    MetricName = "kg/m^3",
                    unit = UnitType2.Pcf,

                    convFactor1 = 0.0005787037f,
                    ImperialInverseFactor = 3.6139638e-05f,
                    MetricFactor = 16.012995f
                },

                new UnitInfo
                {
                    ImperialName = "klf",
                    MetricName = "kN/m",
                    unit = UnitType2.Klf,

                    convFactor1 = 83.333336f,
                    ImperialInverseFactor = 5.7101493f,
                    MetricFactor = 14.593904f
                },

                new UnitInfo
                {
                    ImperialName = "k-ft/Rad",
                    MetricName = "kNm/Rad",
                    unit = UnitType2.KipFootPerRadian,

                    convFactor1 = 12000f,
                    ImperialInverseFactor = 8850.749f,
                    MetricFactor = 1.3558174f
                },

                new UnitInfo
                {
                    ImperialName = "kips/in",
                    MetricName = "kN/mm",
                    unit = UnitType2.KipsPerInch,

                    convFactor1 = 0.083333336f,
                    ImperialInverseFactor = 0.005710149f,
                    MetricFactor = 0.1751259f
                },

                new UnitInfo
                {
                    ImperialName = "psf",
                    MetricName = "kN/m^2",
                    unit = UnitType2.Psf,

                    convFactor1 = 0.0069444445f,
                    ImperialInverseFactor = 0.00014503772f,
                    MetricFactor = 0.04788026f
                },

                new UnitInfo
                {
                    ImperialName = "k-ft",
                    MetricName = "kNm",
                    unit = UnitType2.KipFeet,

                    convFactor1 = 12000f,
                    ImperialInverseFactor = 8850.749f,
                    MetricFactor = 1.3558174f
                },

                new UnitInfo
                {
                    ImperialName = "kcf",
                    MetricName = "kN/m^3",
                    unit = UnitType2.Kcf,

                    convFactor1 = 1f,
                    ImperialInverseFactor = 0.00636f,
                    MetricFactor = 157.0866f
                },

                new UnitInfo
                {
                    ImperialName = "in^2",
                    MetricName = "mm^2",
                    unit = UnitType2.SquareInches,

                    convFactor1 = 1f,
                    ImperialInverseFactor = 0.00155f,
                    MetricFactor = 645.16f
                },

                new UnitInfo
                {
                    ImperialName = "in^4",
                    MetricName = "mm^4",
                    unit = UnitType2.QuarticInches,

                    convFactor1 = 1f,
                    ImperialInverseFactor = 2.4025e-06f,
                    MetricFactor = 416231.44f
                },

                new UnitInfo
                {
                    ImperialName = "k-ft/ft",
                    MetricName = "kNm/m",
                    unit = UnitType2.KipFeetPerFoot,

                    convFactor1 = 1000f,
                    ImperialInverseFactor = 224.80902f,
                    MetricFactor = 4.448222f
                },

                new UnitInfo
                {
                    ImperialName = "in^2/ft",
                    MetricName = "mm^2/m",
                    unit = UnitType2.SquareInchesPerFoot,

                    convFactor1 = 1000f,
                    ImperialInverseFactor = 0.4724409f,
                    MetricFactor = 2116.6667f
                }
            };

            /// <summary>
            /// Returns the string representation of unit based on current UI unit settings
            /// </summary>
            /// <param name="unit"></param>
            /// <returns></returns>
            public static string GetUnitLabel(UnitType2 unit)
            {
                if (!UseMetric)
                    return _unitData[(int)unit].ImperialName;
                else
                    return _unitData[(int)unit].MetricName;
            }
            public static bool UseMetric = false;
        }

        private const int separatingLineSize = 110;
        private const string liner1 = "   ";
        private const string liner2 = "   ";
        private const string liner3 = "      ";

        private Model model;
        private Results results;

        private List<string> _report = new List<string> {""};

        private static readonly string[] logo = new[]
        {
@"                     oo      oo              o       o        " + "\n",
@"                     oo      oo             oo      oo        " + "\n",
@"  ooooo    oooooo    oo      oo    ooooo    oo      oo        " + "\n",
@" oo    o   oo   oo   oo      oo   o    oo   oo      oo        " + "\n",
@" oo        oo   oo   oo  oo  oo    oooooo   oo      oo        " + "\n",
@"  ooooo    oo   oo   oo oooo oo   oo   oo   oo      oo        " + "\n",
@"      oo   oooooo    oooo  oooo   oo   oo   oo      oo        " + "\n",
@" o    oo   oo        ooo    ooo   oo   oo   oo  o   oo  o     " + "\n",
@"  ooooo    oo        oo      oo    ooooo o   ooo     ooo  (TM)" + "\n"
        };
        
        private static readonly string[] headline = new[]
        {
            @"spWall v5.01 (TM)" + "\n",
            @"A Computer Program for Analysis and Design of Reinforced Concrete, Precast, and Tilt-up Walls" + "\n", 
            @"Copyright © 1996-2016, MELDAZA, LLC" + "\n",
            @"All rights reserved" + "\n"
        };

        private static readonly string[] disclaimer = new [] {
            @"       Licensee   stated   above   acknowledges   that   MELDAZA   (SP)   is   not   and   cannot" + "\n", 
            @"       be responsible  for  either  the  accuracy   or  adequacy  of  the  material  supplied   as input" + "\n",
            @"       for processing  by  the  spWall  computer  program.  Furthermore,  MELDAZA  neither  makes" + "\n",
            @"       any warranty expressed nor  implied with  respect   to the correctness  of the  output   prepared" + "\n",
            @"       by the spWall program.  Although MELDAZA has  endeavored to produce  spWall error free the" + "\n",
            @"       program is not  and cannot   be  certified  infallible. The  final and   only  responsibility for" + "\n",
            @"       analysis,   design    and     engineering   documents     is    the    licensee's.   Accordingly," + "\n",
            @"       MELDAZA  disclaims all  responsibility in  contract, negligence  or other  tort for    any" + "\n",
            @"       analysis, design  or engineering documents prepared  in connection  with the  use of  the  spWall" + "\n",
            @"       program.                                                                                         " + "\n"
        };

        private void putSeparatingLine(int myLineSize)
        {
            if (myLineSize > separatingLineSize)
                myLineSize = separatingLineSize;
            writeLines("   " + new string('=', myLineSize - 4) + "\n");
        }

        private void putSeparatingLine(string format, params object[] formattingParameters)
        {
            var line = string.Format(format, formattingParameters);
            var lineSize = line.Length;
            if (line[0] == '\n')
                lineSize--;
            if (lineSize == 0)
                return;
            writeLines(line + "\n");
            putSeparatingLine(lineSize + 1);
        }

        private void putUnderscoreLine(string underlineChar, string underlineBpChar, int itemSize)
        {
            short i;
            var underscore = $@"{liner1}{underlineChar}";
            for (i = 1; i < itemSize; i++)
                underscore += underlineChar;
            writeLines("{0}\n", underscore);
            underscore = $@"{liner1}{underlineBpChar}";
            for (i = 1; i < itemSize; i++)
                underscore += underlineBpChar;
            writeLines("{0}\n", underscore);
        }

        private void writeGeneralInformation()
        {
            putSeparatingLine("{0}GENERAL INFORMATION:", liner1);
            writeLines("{0}Project : {1}\n", liner3, "$PROJECT_TITLE$");
            writeLines("{0}File    : {1}\n", liner3, "$PROJECT_FILENAME$");
            writeLines("{0}Units   : {1,14}     Date : {2}\n", liner3,
                model.Options.EnvironmentOptions.MetricUnitForUI ? @"Metric        " : @"English       ",
                "$PROJECT_DATE$");
            writeLines("{0}Code    : {1,-14}     Time : {2}\n\n", liner3,
                model.Options.DesignOptions.DesignCode,
                "$PROJECT_TIME$");
        }

        private void writeSolverOptions()
        {
            putSeparatingLine("{0}SOLVER OPTIONS:", liner1);
            string text = model.Options.DesignOptions.IncludeSecondOrderEffect ? "Yes" : "No";
            writeLines("{0}Include 2nd order effects: {1}\n", liner3, text);
            writeLines("{0}Check out-of-plane service deflections: {1}\n", liner3, "$CHKMAXDISP$");
            writeLines("{0}Maximum permissible out-of-plane deflection = {1} {2}\n",
                liner3,
                "$MAXALLOWDISP$", 
                UnitSystem2.GetUnitLabel(UnitSystem2.UnitType2.Inches));

            switch (model.Options.DesignOptions.WallShearDesign)
            {
                case DesignOptions.WallShearDesigns.No:
                    text = @"No";
                    break;
                case DesignOptions.WallShearDesigns.UseSimplifiedEquation:
                    text = @"Yes (Simplified Equations)";
                    break;
                case DesignOptions.WallShearDesigns.UseDetailedEquation:
                    text = @"Yes (Detailed Equations)";
                    break;
                default:
                    text = @"N/A";
                    break;
            }

            writeLines(@"{0}Check Concrete Shear Strength of Wall Cross-section: {1}" + "\n", liner3, text);
        }

        private void writeThicknessDefinitions()
        {
            int numberOfLines, rest, i;
            string[] uText = new string[2];

            var thicknesses = model.AreaElements.Select(a => a.Thickness).Distinct().Select((t, index) => new { Thickness = t, Label = $"t{index + 1}" })
                .ToArray();

            numberOfLines = thicknesses.Count() / 3;
            rest = thicknesses.Count() % 3;
            putSeparatingLine("\n{0}THICKNESS DEFINITIONS:", liner1);
            uText[0] = $@"({UnitSystem2.GetUnitLabel(UnitSystem2.UnitType2.Inches)})";
            writeLines("{0}{1}Thickness: {2}\n", liner1, liner2, uText[0]);
            writeLines("\n");

            var writeCount = thicknesses.Count() >= 3 ? 3 : (rest > 0 ? rest : 1);
            string myTitle = $@"{liner2}  Label  Thickness Assigned";
            string mySeparator = $@"{liner2}-------- --------- --------";
            putUnderscoreLine(myTitle, mySeparator, writeCount);

            writeCount = TextReportGenerator.UnitSystem2.UseMetric ? 0 : 2;
            string format = (@"{0}{1}{2,-8} {3,9:f*} {4,8}{5}{6,-8} {7,9:f*} {8,8}{9}{10,-8} {11,9:f*} {12,8}" + "\n").Replace(@"*", writeCount.ToString());

            for (i = 0; i < numberOfLines; i++)
            {
                writeLines(format, liner1, liner2,
                    thicknesses[i * 3].Label, thicknesses[i * 3].Thickness, "Yes", liner2,
                    thicknesses[i * 3 + 1].Label, thicknesses[i * 3 + 1].Thickness, "Yes", liner2,
                    thicknesses[i * 3 + 2].Label, thicknesses[i * 3 + 2].Thickness, "Yes");
            }
            if (rest > 0)
            {
                writeLines("{0}", liner1);

                for (i = 0; i < rest; i++)
                {
                    writeLines($@"{{0}}{{1,-8}} {{2,9:f{writeCount}}} {{3,8}}", liner2,
                        thicknesses[numberOfLines * 3 + i].Label, thicknesses[numberOfLines * 3 + i].Thickness, "Yes");
                }
                writeLines("\n");
            }
        }

        private void writeStiffenerSections()
        {
            string[] uText = new string[2];

            string[] projectionTypes = new string[] {"To the left  ", "At the middle", "To the right " };
            string[] stiffenerSectionTypes = new string[] {"Rectangular", "Circular   " };

            var listOfStiffenerSections = model.StiffenerSections;

            putSeparatingLine("\n{0}STIFFENER SECTION DEFINITIONS:", liner1);

            uText[0] = $@"({UnitSystem2.GetUnitLabel(UnitSystem2.UnitType2.Inches)})";
            writeLines("{0}{1}Web width, web height, flange width, flange thickness: {2}" + "\n", liner1, liner2, uText[0]);

            writeLines("{0}{1}Note; for circular section, Web width represents the section diameter\n", liner1, liner2);
            writeLines("\n");

            writeLines("{0}{1}         _______________________ WEB ___________________\n", liner1, liner2);
            writeLines("{0}{1}  Label     Type      Projection     Width      Height   Assigned\n", liner1, liner2);
            writeLines("{0}{1}-------- ----------- ------------- ---------- ---------- --------\n", liner1, liner2);

            var assigns = model.StiffenerSections.Select((a, i) => model.LineElements.Select(e => e.SectionIndex).Contains(i)).ToArray();

            int fieldWidth = TextReportGenerator.UnitSystem2.UseMetric ? 0 : 2;

            for (var i = 0; i < listOfStiffenerSections.Count; i++)
            {
                var section = listOfStiffenerSections[i];
                if (section.SectionType == StiffenerSection.StiffenerSectionType.Circle)
                {
                    writeLines("{0}{1}{2,-8} {3,-11} {4,13} " + $@"{{5,10:f{fieldWidth}}}        N/A {{6,8}}" + "\n",
                        liner1, liner2,
                        $@"sec{i + 1}",
                        stiffenerSectionTypes[(int) section.SectionType],
                        projectionTypes[(int) section.Projection],
                        section.WebWidth,
                        assigns[i] ? "Yes" : "No");
                }
                else
                {
                    writeLines("{0}{1}{2,-8} {3,-11} {4,13} " + $@"{{5,10:f{fieldWidth}}} {{6,10:f{fieldWidth}}} {{7,8}}" + "\n",
                        liner1, liner2,
                        $@"sec{i + 1}",
                        stiffenerSectionTypes[(int) section.SectionType],
                        projectionTypes[(int) section.Projection],
                        section.WebWidth, section.WebHeight,
                        assigns[i] ? "Yes" : "No");
                }
            }

            writeLines("\n");

            writeLines("{0}{1}         _____ LEFT FLAGE ____ _____ RIGHT FLAGE ___\n", liner1, liner2);
            writeLines("{0}{1}  Label     Width   Thickness     Width   Thickness \n", liner1, liner2);
            writeLines("{0}{1}-------- ---------- ---------- ---------- ----------\n", liner1, liner2);

            for (var i = 0; i < listOfStiffenerSections.Count; i++)
            {
                var section = listOfStiffenerSections[i];
                writeLines("{0}{1}{2,-8} " + $@"{{3, 10:f{fieldWidth}}} {{4, 10:f{fieldWidth}}} {{5, 10:f{fieldWidth}}} {{6, 10:f{fieldWidth}}}" + "\n",
                    liner1, liner2,
                    $@"sec{i + 1}",
                    section.LeftFlangeWidth, section.LeftFlangeThickness,
                    section.RightFlangeWidth, section.RightFlangeThickness);
            }
        }

        private void writeConcreteDefinitions()
        {
            string[] uText = new string[2];

            var listOfConcreteMaterials = model.ConcreteMaterials;

            putSeparatingLine("\n{0}CONCRETE DEFINITIONS:", liner1);
            uText[0] = $@"({UnitSystem2.GetUnitLabel(UnitSystem2.UnitType2.Pcf)})";
            uText[1] = $@"({UnitSystem2.GetUnitLabel(UnitSystem2.UnitType2.Ksi)})";
            writeLines("{0}f'c, Ec: {1}\n", liner3, uText[1]);
            writeLines("{0}Wc: {1}\n", liner3, uText[0]);
            writeLines("\n");
            writeLines("{0} Label        f'c          Wc            Ec        v     Precast Assigned\n", liner3);
            writeLines("{0}-------- ------------ ------------ ------------ -------- ------- --------\n", liner3);

            var assigns1 = model.ConcreteMaterials.Select((a, i) => model.AreaElements.Select(e => e.ConcreteMaterialIndex).Contains(i)).ToArray();
            var assigns2 = model.ConcreteMaterials.Select((a, i) => model.LineElements.Select(e => e.ConcreteMaterialIndex).Contains(i)).ToArray();

            for (var i = 0; i < listOfConcreteMaterials.Count; i++)
            {
                var assigned = assigns1[i] || assigns2[i];
                var material = listOfConcreteMaterials[i];
                writeLines("{0}{1,-8} {2,12:g5} {3,12:g5} {4,12:g5} {5,8:f3} {6,7} {7,8}" + "\n",
                    liner3,
                    $@"cm{i + 1}",
                    material.CompressiveStrength, material.UnitWeight, material.YoungModulus,
                    material.PoissonRatio, material.IsPrecast ? "Yes" : "No",
                    assigned ? "Yes" : "No");
            }
        }

        private void writePlateDesignCriteria()
        {
            string[] uText = new string[2];

            var listOfPlateDesignCriteria = model.PlateDesignCriteria;

            putSeparatingLine("\n{0}PLATE DESIGN CRITERIA:", liner1);
            writeLines("{0}Reinforcement ratio: (%)\n", liner3);
            uText[0] = $@"({UnitSystem2.GetUnitLabel(UnitSystem2.UnitType2.Inches)})";
            writeLines("{0}Bar centroid location measured from Z-ve face for Curtain 1 and Z+ve face for Curtain 2: {1}\n", liner3, uText[0]);
            writeLines("\n");
            writeLines("{0}                        ______Reinforcement ratio______ ____Reinforcement location_____\n", liner3);
            writeLines("{0}                        ____Minimum____ ____Maximum____ ___Curtain 1___ ___Curtain 2___\n", liner3);
            writeLines("{0}Label    Curtains Flags   H-Dir   V-Dir   H-Dir   V-Dir   H-Dir   V-Dir   H-Dir   V-Dir Assigned\n", liner3);
            writeLines("{0}-------- -------- ----- ------- ------- ------- ------- ------- ------- ------- ------- --------\n", liner3);

            bool a = false, b = false;
            var assigns = model.PlateDesignCriteria
                .Select((criteria, i) => model.AreaElements.Select(e => e.DesignCriteriaIndex).Contains(i)).ToArray();

            int fieldWidth = TextReportGenerator.UnitSystem2.UseMetric ? 0 : 2;

            for (int i = 0; i < listOfPlateDesignCriteria.Count; i++)
            {
                var pdc = listOfPlateDesignCriteria[i];
                char[] flags = new char[5] {' ', ' ', ' ', ' ', ' '};

                flags[0] = pdc.OneCurtainInThickWalls ? '*' : ' ';
                flags[1] = pdc.AllowMinimumBelowCode ? '#' : ' ';
                flags[2] = flags[3] = flags[4] = ' ';

                a = a || pdc.OneCurtainInThickWalls;
                b = b || pdc.AllowMinimumBelowCode;

                if (pdc.CurtainsNumber == 2)
                {
                    writeLines("{0}{1,-8} {2,8} {3} {4,7:f2} {5,7:f2} {6,7:f2} {7,7:f2} " + $@"{{8,7:f{fieldWidth}}} {{9,7:f{fieldWidth}}} {{10,7:f{fieldWidth}}} {{11,7:f{fieldWidth}}} " + "{12,8}" + "\n",
                        liner3,
                        $@"pdc{i + 1}", pdc.CurtainsNumber,
                        new string(flags),
                        pdc.MinRatioOfHorizontalReinforcement,
                        pdc.MinRatioOfVerticalReinforcement, pdc.MaxRatioOfHorizontalReinforcement,
                        pdc.MaxRatioOfVerticalReinforcement, pdc.CoverToXReinforcement, pdc.CoverToYReinforcement,
                        pdc.CoverToXReinforcement2, pdc.CoverToYReinforcement2,
                        assigns[i] ? "Yes" : "No");
                }
                else
                {
                    writeLines("{0}{1,-8} {2,8} {3} {4,7:f2} {5,7:f2} {6,7:f2} {7,7:f2} " + $@"{{8,7:f{fieldWidth}}} {{9,7:f{fieldWidth}}}" + "                 {10,8}" + "\n",
                        liner3,
                        $@"pdc{i + 1}", pdc.CurtainsNumber,
                        new string(flags),
                        pdc.MinRatioOfHorizontalReinforcement,
                        pdc.MinRatioOfVerticalReinforcement, pdc.MaxRatioOfHorizontalReinforcement,
                        pdc.MaxRatioOfVerticalReinforcement, pdc.CoverToXReinforcement, pdc.CoverToYReinforcement,
                        assigns[i] ? "Yes" : "No");
                }
            }

            writeLines("\n");
            if (a || b)
            {
                writeLines("{0}Notes:\n", liner3);
                if (a)
                    writeLines("{0}* - User allows one curtain in thick walls\n", liner3);
                if (b)
                    writeLines("{0}# - User allows minimum reinforcement ratio below code-specified minimum\n", liner3);
                writeLines("\n");
            }
        }

        private void writeStiffenerDesignCriteria()
        {
            string[] uText = new string[2];
            string[] reinforcmentLayouts = new string[] { "Left/Right ", "Top/Bottom ", "Rectangular", "Circular   " };

            var listOfStiffenerDesignCriteria = model.StiffenerDesignCriteria;

            putSeparatingLine("\n{0}STIFFENER DESIGN CRITERIA:", liner1);
            uText[0] = $@"({UnitSystem2.GetUnitLabel(UnitSystem2.UnitType2.Inches)})";
            writeLines("{0}Cover: {1}\n", liner3, uText[0]);
            writeLines("{0}Note: for circular layout, X-cover represents the minimum cover\n", liner3);
            writeLines("\n");
            writeLines("{0} Label     Layout      X-Cover   Y-Cover   %ro_min %ro_max Assigned\n", liner3);
            writeLines("{0}-------- ----------- ---------- ---------- ------- ------- --------\n", liner3);

            var assigns = model.StiffenerDesignCriteria
                .Select((a, i) => model.LineElements.Select(e => e.DesignCriteriaIndex).Contains(i)).ToArray();

            int fieldWidth = TextReportGenerator.UnitSystem2.UseMetric ? 0 : 2;

            for (var i = 0; i < listOfStiffenerDesignCriteria.Count; i++)
            {
                var sdc = listOfStiffenerDesignCriteria[i];
                if (sdc.ReinforcementArrangement == StiffenerReinforcementArrangement.Circle)
                {
                    writeLines($@"{{0}}{{1,-8}} {{2,-11}} " + $@"{{3,10:f{fieldWidth}}}" + @"        N/A {4,7:f2} {5,7:f2} {6,8}" + "\n",
                        liner3,
                        $@"sdc{i + 1}", reinforcmentLayouts[(int) sdc.ReinforcementArrangement],
                        sdc.LongitudinalLeftRightCover,
                        sdc.MinRatioOfReinforcement, sdc.MaxRatioOfReinforcement,
                        assigns[i] ? "Yes" : "No");
                }
                else
                {
                    writeLines("{0}{1,-8} {2,-11} " + $@"{{3,10:f{fieldWidth}}} {{4,10:f{fieldWidth}}} " + "{5,7:f2} {6,7:f2} {7,8}" + "\n",
                        liner3,
                        $@"sdc{i + 1}",   reinforcmentLayouts[(int) sdc.ReinforcementArrangement],
                        sdc.LongitudinalLeftRightCover,
                        sdc.LongitudinalTopBottomCover,
                        sdc.MinRatioOfReinforcement,
                        sdc.MaxRatioOfReinforcement,
                        assigns[i] ? "Yes" : "No");
                }
            }
        }

        private void writeSteelDefinitions()
        {
            var listOfSteelMaterials = model.SteelMaterials;

            var half = listOfSteelMaterials.Count / 2;
            var reminder = listOfSteelMaterials.Count % 2;
            string uText = $@"({UnitSystem2.GetUnitLabel(UnitSystem2.UnitType2.Ksi)})";

            putSeparatingLine("\n{0}REINFORCING STEEL DEFINITIONS:", liner1);
            writeLines($@"{{0}}{{1}}Fy, Es: {uText}" + "\n", liner1, liner2);
            writeLines("\n");

            var writeCount = listOfSteelMaterials.Count >= 2 ? 2 : (reminder > 0 ? reminder : 1);
            string myTitle = $@"{liner2}  Label       Fy            Es     Assigned";
            string mySeparator = $@"{liner2}-------- ------------ ------------ --------";
            putUnderscoreLine(myTitle, mySeparator, writeCount);

            var assigns1 = model.SteelMaterials.Select((a, i) => model.AreaElements.Select(e => e.SteelMaterialIndex).Contains(i)).ToArray();
            var assigns2 = model.SteelMaterials.Select((a, i) => model.LineElements.Select(e => e.SteelMaterialIndex).Contains(i)).ToArray();
            var assigns = assigns1.Select((a, i) => a || assigns2[i]).ToArray();

            for (int i = 0; i < half; i++)
            {
                writeLines("{0}{1}{2,-8} {3,12:g5} {4,12:g5} {5,8}{6}{7,-8} {8,12:g5} {9,12:g5} {10,8}" + "\n",
                    liner1, liner2,
                    $@"sm{i * 2 + 1}",
                    listOfSteelMaterials[i * 2].YieldStrength,
                    listOfSteelMaterials[i * 2].YoungModulus,
                    assigns[i * 2] ? "Yes" : "No",
                    liner2,
                    $@"sm{i * 2 + 2}",
                    listOfSteelMaterials[i * 2 + 1].YieldStrength,
                    listOfSteelMaterials[i * 2 + 1].YoungModulus,
                    assigns[i * 2 + 1] ? "Yes" : "No");
            }

            if (reminder > 0)
            {
                writeLines(liner1);

                for (int i = 0; i < reminder; i++)
                {
                    writeLines("{0}{1,-8} {2,12:g5} {3,12:g5} {4,8}",
                        liner2,
                        $@"sm{half*2 + i + 1}",
                        listOfSteelMaterials[half*2 + i].YieldStrength,
                        listOfSteelMaterials[half*2 + i].YoungModulus,
                        assigns[half * 2 + i] ? "Yes" : "No");
                }
                writeLines("\n");
            }
        }

        private void writePlateCrackingCoefficients()
        {
            var listOfPlateCrackingCoefficients = model.PlateCrackingCoefficients;

            putSeparatingLine("\n{0}PLATE CRACKING COEFFICIENTS:", liner1);
            writeLines("{0}{1}         ___Service Comb____ ___Ultimate Comb___\n", liner1, liner2);
            writeLines("{0}{1}Label    In-plane  Out-plane In-plane  Out-plane Assigned\n",
                liner1, liner2);
            writeLines("{0}{1}-------- --------- --------- --------- --------- --------\n", liner1, liner2);

            var assigns = model.PlateCrackingCoefficients.Select((a, i) => model.AreaElements.Select(e => e.CrackingCoefficientIndex).Contains(i)).ToArray();

            for (var i = 0; i < listOfPlateCrackingCoefficients.Count; i++)
            {
                writeLines("{0}{1}{2,-8} {3,9:f3} {4,9:f3} {5,9:f3} {6,9:f3} {7,8}" + "\n",
                    liner1, liner2,
                    $@"pcc{i + 1}",
                    listOfPlateCrackingCoefficients[i].InPlaneService,
                    listOfPlateCrackingCoefficients[i].OutOfPlaneService,
                    listOfPlateCrackingCoefficients[i].InPlaneUltimate,
                    listOfPlateCrackingCoefficients[i].OutOfPlaneUltimate,
                    assigns[i] ? "Yes" : "No");
            }
            writeLines("\n");
        }

        private void writeStiffenerCrackingCoefficients()
        {
            var listOfStiffenerCrackingCoefficients = model.StiffenerCrackingCoefficients;

            var half = listOfStiffenerCrackingCoefficients.Count / 2;
            var reminder = listOfStiffenerCrackingCoefficients.Count % 2;

            putSeparatingLine("\n{0}STIFFENER CRACKING COEFFICIENTS:", liner1);

            var writeCount = listOfStiffenerCrackingCoefficients.Count >= 2 ? 2 : (reminder > 0 ? reminder : 1);
            string myTitle = $@"{liner2}  Label   Area    Jx     Iy     Iz   Assigned";
            string mySeparator = $@"{liner2}-------- ------ ------ ------ ------ --------";
            putUnderscoreLine(myTitle, mySeparator, writeCount);

            var assigns = model.StiffenerCrackingCoefficients.Select((a, i) => model.LineElements.Select(e => e.CrackingCoefficientIndex).Contains(i)).ToArray();

            for (int i = 0; i < half; i++)
            {
                writeLines("{0}{1}{2,-8} {3,6:f3} {4,6:f3} {5,6:f3} {6,6:f3} {7,8}{8}{9,-8} {10,6:f3} {11,6:f3} {12,6:f3} {13,6:f3} {14,8}" + "\n",
                    liner1, liner2,
                    $@"scc{i * 2 + 1}",
                    listOfStiffenerCrackingCoefficients[i * 2].AreaCoefficient,
                    listOfStiffenerCrackingCoefficients[i * 2].TorsionCoefficient,
                    listOfStiffenerCrackingCoefficients[i * 2].YInertiaCoefficient,
                    listOfStiffenerCrackingCoefficients[i * 2].ZInertiaCoefficient,
                    assigns[i * 2] ? "Yes" : "No",
                    liner2,
                    $@"scc{i * 2 + 2}",
                    listOfStiffenerCrackingCoefficients[i * 2 + 1].AreaCoefficient,
                    listOfStiffenerCrackingCoefficients[i * 2 + 1].TorsionCoefficient,
                    listOfStiffenerCrackingCoefficients[i * 2 + 1].YInertiaCoefficient,
                    listOfStiffenerCrackingCoefficients[i * 2 + 1].ZInertiaCoefficient,
                    assigns[i * 2 + 1] ? "Yes" : "No");
            }

            if (reminder > 0)
            {
                writeLines("{0}", liner1);

                for (int i = 0; i < reminder; i++)
                {

                    writeLines("{0}{1,-8} {2,6:f3} {3,6:f3} {4,6:f3} {5,6:f3} {6,8}",
                        liner2,
                        $@"scc{half * 2 + i + 1}",
                        listOfStiffenerCrackingCoefficients[half * 2 + i].AreaCoefficient,
                        listOfStiffenerCrackingCoefficients[half * 2 + i].TorsionCoefficient,
                        listOfStiffenerCrackingCoefficients[half * 2 + i].YInertiaCoefficient,
                        listOfStiffenerCrackingCoefficients[half * 2 + i].ZInertiaCoefficient,
                        assigns[half * 2 + i] ? "Yes" : "No");
                }
                writeLines("\n");
            }
        }

        private void writeSpringSupportDefinitions()
        {
            var listOfPointSprings = model.PointSprings;

            if (listOfPointSprings.Count == 0)
                return;

            string[] uText = new string[2];

            uText[0] = $@"({UnitSystem2.GetUnitLabel(UnitSystem2.UnitType2.KipsPerInch)})";
            uText[1] = $@"({UnitSystem2.GetUnitLabel(UnitSystem2.UnitType2.KipFootPerRadian)})";

            putSeparatingLine("\n{0}SPRING SUPPORT DEFINITIONS:", liner1);
            writeLines($@"{{0}}{{1}}k_dx, k_dy, k_dz: {uText[0]}" + "\n", liner1, liner2);
            writeLines($@"{{0}}{{1}}k_rx, k_ry, k_rz: {uText[1]}" + "\n", liner1, liner2);
            writeLines("\n");
            writeLines("{0}{1}  Label      k_dx        k_dy       k_dz        k_rx        k_ry        k_rz     Assigned\n", liner1, liner2);
            writeLines("{0}{1}-------- ----------- ----------- ----------- ----------- ----------- ----------- --------\n", liner1, liner2);

            var assigns = model.PointSprings.Select((a, i) => model.PointSpringAssignments.Select(e => e.PointSpringIndex).Contains(i)).ToArray();

            for (var i = 0; i < listOfPointSprings.Count; i++)
            {
                var spring = listOfPointSprings[i];
                writeLines("{0}{1}{2,-8} {3,11:g4} {4,11:g4} {5,11:g4} {6,11:g4} {7,11:g4} {8,11:g4} {9,8}" + "\n",
                    liner1, liner2,
                    $@"spr{i + 1}",
                    spring.Dx, spring.Dy, spring.Dz,
                    spring.Rx, spring.Ry, spring.Rz,
                    assigns[i] ? "Yes" : "No");
            }

            writeLines("\n");
        }

        private void writeRigidSupportDefinitions()
        {
            var listOfRestrainedNodeAssignment = model.RestrainedNodeAssignments;

            putSeparatingLine("\n{0}RIGID SUPPORT DEFINITIONS:", liner1);
            writeLines("\n");
            writeLines("{0}{1}  Label    dx    dy    dz    rx    ry    rz  Assigned\n", liner1, liner2);
            writeLines("{0}{1}-------- ----- ----- ----- ----- ----- ----- --------\n", liner1, liner2);
            writeLines("{0}{1} SUPPORT DEFINITIONS ARE NOT AVAILABLE\n", liner1, liner2);
            writeLines("\n");
        }

        private void writeGridDefinitions()
        {
            var distinctX = model.Nodes.Select(n => n.X).Distinct().OrderBy(v => v).ToArray();
            var distinctY = model.Nodes.Select(n => n.Y).Distinct().OrderBy(v => v).ToArray();

            if (distinctX.Length < 2 || distinctY.Length < 2)
                return;

            for (var t = 0; t < 2; t++)
            {
                float[] coordinates;
                string[] uText = new string[2];

                if (t == 0)
                {
                    coordinates = distinctX;
                }
                else
                {
                    coordinates = distinctY;
                }

                var number = coordinates.Length;

                var numberOfLines = number / 3;
                var rest = number % 3;

                putSeparatingLine("\n{0}{1}-GRID LINE DEFINITIONS:", liner1, t > 0 ? "Y" : "X");

                uText[0] = $@"({UnitSystem2.GetUnitLabel(UnitSystem2.UnitType2.Feet)})";

                var writeCount = number >= 3 ? 3 : (rest > 0 ? rest : 1);

                string myTitle = $@"{liner2}No.  Coord. {uText[0],-4}";
                string mySeparator = $@"{liner2}--- ------------";
                putUnderscoreLine(myTitle, mySeparator, writeCount);

                for (int i = 0; i < numberOfLines; i++)
                {
                    var lineNumber = i * 3 + 1;
                    --lineNumber;
                    writeLines("{0}{1}{2,3} {3,12:g}{4}{5,3} {6,12:g}{7}{8,3} {9,12:g}" + "\n",
                        liner1, liner2,
                        lineNumber+1, coordinates[lineNumber],
                        liner2, lineNumber+1 + 1, coordinates[lineNumber + 1],
                        liner2, lineNumber+1 + 2, coordinates[lineNumber + 2]);
                }
                if (rest > 0)
                {
                    writeLines("{0}", liner1);
                    for (int i = 0; i < rest; i++)
                    {
                        var lineNumber = 3 * numberOfLines + i;
                        writeLines("{0}{1,3} {2,12:g}",
                            liner2, lineNumber+1, coordinates[lineNumber]);
                    }
                    writeLines("\n");
                }
            }
        }

        private void organizeData()
        {
            writeGeneralInformation();
            writeSolverOptions();

            writeThicknessDefinitions();

            if (model.PlateCrackingCoefficients.Count > 0)
                writePlateCrackingCoefficients();

            if (model.PlateDesignCriteria.Count > 0)
                writePlateDesignCriteria();

            if (model.StiffenerSections.Count > 0)
                writeStiffenerSections();

            if (model.StiffenerCrackingCoefficients.Count > 0)
                writeStiffenerCrackingCoefficients();

            if (model.StiffenerDesignCriteria.Count > 0)
                writeStiffenerDesignCriteria(); 

            if (model.ConcreteMaterials.Count > 0)
                writeConcreteDefinitions();

            if (model.SteelMaterials.Count > 0)
                writeSteelDefinitions();

            writeRigidSupportDefinitions();

            if (model.PointSprings.Count > 0)
                writeSpringSupportDefinitions(); 

            writeGridDefinitions();
         }

        private void writeAreaElementDefinitions()
        {
            var distinctX = model.Nodes.Select(n => n.X).Distinct().OrderBy(v => v).ToArray();
            var distinctY = model.Nodes.Select(n => n.Y).Distinct().OrderBy(v => v).ToArray();

            var numberOfAreaElements = model.AreaElements.Count;

            if (numberOfAreaElements == 0)
                return;

            string uText = $@"({UnitSystem2.GetUnitLabel(UnitSystem2.UnitType2.Feet)})";

            putSeparatingLine("\n{0}PLATE ELEMENT DEFINITIONS:", liner1);

            writeLines($@"{{0}}{{1}}X-Dim, Y-Dim: {uText}" + "\n", liner1, liner2);
            writeLines("\n");
            writeLines("{0}{1}      _________Nodes_________ ______Dimensions_____\n", liner1, liner2);
            writeLines("{0}{1}Elem   L-B   R-B   L-T   R-T     Width     Height  \n", liner1, liner2);
            writeLines("{0}{1}----- ----- ----- ----- ----- ---------- ----------\n", liner1, liner2);

            for (int i = 0; i < numberOfAreaElements; i++)
            {
                var element = model.AreaElements[i];
                var leftBottomer = element.BottomLeftNodeIndex;
                var rightBottomer = leftBottomer+1;
                var leftTopper = element.TopLeftNodeIndex;
                var rightTopper = leftTopper + 1;

                var w = model.Nodes[rightBottomer].X - model.Nodes[leftBottomer].X;
                var h = model.Nodes[leftTopper].Y - model.Nodes[leftBottomer].Y;
                writeLines("{0}{1}{2,5} {3,5} {4,5} {5,5} {6,5} {7,10:f2} {8,10:f2}" + "\n",
                    liner1, liner2,
                    i + 1, leftBottomer+1, rightBottomer + 1, leftTopper + 1, rightTopper + 1, w, h);
            }

            writeLines("\n");
            putSeparatingLine("\n{0}PLATE ELEMENT ASSIGNMENTS:", liner1);

            writeLines("{0}Elem   Thick.  Cracking Concrete   Steel  DesParam\n", liner3);
            writeLines("{0}----- -------- -------- -------- -------- --------\n", liner3);

            for (int i = 0; i < numberOfAreaElements; i++)
            {
                var elem = model.AreaElements[i];
                var val = elem.Thickness.ToString("f2");
                var crc = elem.CrackingCoefficientIndex > -1 ? $@"crc{elem.CrackingCoefficientIndex + 1}" : "";
                var cm = elem.ConcreteMaterialIndex > -1 ? $@"cm{elem.ConcreteMaterialIndex + 1}" : "";
                var sm = elem.SteelMaterialIndex > -1 ? $@"sm{elem.SteelMaterialIndex + 1}" : "";
                var pdf = elem.DesignCriteriaIndex > -1 ? $@"pdc{elem.DesignCriteriaIndex + 1}" : "";
                writeLines("{0}{1,5} {2,-8} {3,-8} {4,-8} {5,-8} {6,-8}" + "\n",
                    liner3, i + 1, val, crc, cm, sm, pdf);
            }
            writeLines("\n");
            putSeparatingLine("\n{0}APPLIED POINT LOADS:", liner1);
            writeLines("{0} Node    Case A   Case B   Case C   Case D   Case E   Case F  \n", liner3);
            writeLines("{0}------- -------- -------- -------- -------- -------- --------\n", liner3);
            writeLines("{0}APPLIED POINT LOADS ARE NOT AVAILABLE.\n", liner3);
            writeLines("\n");
            putSeparatingLine("\n{0}APPLIED UNIFORM LINE LOADS:", liner1);

            writeLines("\n{0}{1}\n\n", liner3, "Grid lines in X direction");
            writeLines("{0}_____Nodes_____ \n", liner3);
            writeLines("{0} Start    End    Case A   Case B   Case C   Case D   Case E   Case F  \n", liner3);
            writeLines("{0}------- ------- -------- -------- -------- -------- -------- --------\n", liner3);
            writeLines("{0}APPLIED UNIFORM LINE LOADS ARE NOT AVAILABLE.\n", liner3);

            writeLines("\n{0}{1}\n\n", liner3, "Grid lines in Y direction");
            writeLines("{0}_____Nodes_____ \n", liner3);
            writeLines("{0} Start    End    Case A   Case B   Case C   Case D   Case E   Case F  \n", liner3);
            writeLines("{0}------- ------- -------- -------- -------- -------- -------- --------\n", liner3);
            writeLines("{0}APPLIED UNIFORM LINE LOADS ARE NOT AVAILABLE.\n", liner3);
            writeLines("\n");

            putSeparatingLine("\n{0}APPLIED UNIFORM AREA LOADS:", liner1);
            writeLines("{0}Elem   Case A   Case B   Case C   Case D   Case E   Case F  \n", liner3);
            writeLines("{0}----- -------- -------- -------- -------- -------- --------\n", liner3);
            writeLines("{0}APPLIED UNIFORM AREA LOADS ARE NOT AVAILABLE.\n", liner3);

            writeLines("\n");

            putSeparatingLine("\n{0}APPLIED LINEAR AREA LOADS:", liner1);
            writeLines("{0}Elem   Case A   Case B   Case C   Case D   Case E   Case F  \n", liner3);
            writeLines("{0}----- -------- -------- -------- -------- -------- --------\n", liner3);
            writeLines("{0}APPLIED LINEAR AREA LOADS ARE NOT AVAILABLE.\n", liner3);
            writeLines("\n");

            int numberOfLineElements = model.LineElements.Count;
            
            if (numberOfLineElements == 0)
                return;

            putSeparatingLine("\n{0}STIFFENER ELEMENT DEFINITIONS:", liner1);

            writeLines($@"{{0}}{{1}}X-Dim, Y-Dim: {uText}" + "\n", liner1, liner2);
            writeLines("\n");
            writeLines("{0}{1}               ___Nodes___           \n", liner1, liner2);
            writeLines("{0}{1}Elem  Direct.  Start  End    Length  \n", liner1, liner2);
            writeLines("{0}{1}----- -------- ----- ----- ----------\n", liner1, liner2);
            for (int i = 0; i < numberOfLineElements; i++)
            {
                var element = model.LineElements[i];
                var startNodeNumber = element.StartNodeIndex;
                var endNodeNumber = element.EndNodeIndex;
                string direction;
                float length;
                if (FloatExtensions.IsNearEqual(model.Nodes[startNodeNumber].Y, model.Nodes[endNodeNumber].Y, 1e-10f))
                {
                    direction = @"Horiz.";
                    length = model.Nodes[endNodeNumber].X - model.Nodes[startNodeNumber].X;
                }
                else
                {
                    direction = @"Vertical";
                    length = model.Nodes[endNodeNumber].Y - model.Nodes[startNodeNumber].Y;
                }
                writeLines("{0}{1}{2,5} {3,-8} {4,5} {5,5} {6,10:f2}" + "\n",
                    liner1, liner2,
                    i + 1, direction, startNodeNumber + 1, endNodeNumber + 1, length);
            }
            writeLines("\n");
            putSeparatingLine("\n{0}STIFFENER ELEMENT ASSIGNMENTS:", liner1);

            writeLines("{0}Elem  Section  Cracking Concrete   Steel  DesParam\n", liner3);
            writeLines("{0}----- -------- -------- -------- -------- --------\n", liner3);
            for (int i = 0; i < numberOfLineElements; i++)
            {
                var elem = model.LineElements[i];
                var section = elem.SectionIndex > -1 ? $@"ss{elem.SectionIndex + 1}" : "";
                var crc = elem.CrackingCoefficientIndex > -1 ? $@"scc{elem.CrackingCoefficientIndex + 1}" : "";
                var cm = elem.ConcreteMaterialIndex > -1 ? $@"cm{elem.ConcreteMaterialIndex + 1}" : "";
                var sm = elem.SteelMaterialIndex > -1 ? $@"sm{elem.SteelMaterialIndex + 1}" : "";
                var sdc = elem.DesignCriteriaIndex > -1 ? $@"sdc{elem.DesignCriteriaIndex + 1}" : "";
                writeLines("{0}{1,5} {2,-8} {3,-8} {4,-8} {5,-8} {6,-8}" + "\n",
                    liner3, i + 1, section, crc, cm, sm, sdc);
            }
            writeLines("\n");
        }

        private void writeLoadCombinationDefinitions()
        {
            var distinctX = model.Nodes.Select(n => n.X).Distinct().OrderBy(v => v).ToArray();
            var distinctY = model.Nodes.Select(n => n.Y).Distinct().OrderBy(v => v).ToArray();
            var numberOfX = distinctX.Length;
            var numberOfY = distinctY.Length;

            putSeparatingLine("\n{0}NODAL DATA:", liner1);
            writeLines("{0} Node X-Grid Y-Grid Rigid Support  Spring Support  Point load\n", liner3);
            writeLines("{0}----- ------ ------ -------------- -------------- ------------\n", liner3);

            for (var yIndex = 0; yIndex < numberOfY; yIndex++)
            {
                for (var xIndex = 0; xIndex < numberOfX; xIndex++)
                {
                    var node = model.Nodes.FirstOrDefault(n =>
                        FloatExtensions.IsNearEqual(n.X, distinctX[xIndex], 1e-10f) &&
                        FloatExtensions.IsNearEqual(n.Y, distinctY[yIndex], 1e-10f));
                    if (node == null)
                        continue;

                    var nodeIndex = model.Nodes.IndexOf(node);

                    var xSupport = "";
                    var ySupport = "";
                    var zSupport = "";

                    if (model.RestrainedNodeAssignments.Any(n => n.NodeIndex == nodeIndex))
                        xSupport = "Yes";
                    var spring = model.PointSpringAssignments.FirstOrDefault(n => n.NodeIndex == nodeIndex);
                    if (spring != null)
                        ySupport = $@"s{spring.PointSpringIndex + 1}";
                    var forceNumber = model.PointLoadAssignments.Count(n => n.NodeIndex == nodeIndex);
                    if (forceNumber > 0)
                        zSupport = "Load applied";

                    writeLines("{0}{1,5} {2,6} {3,6} {4,-14} {5,-14} {6,-12}" + "\n",
                        liner3, nodeIndex + 1, xIndex + 1, yIndex + 1, xSupport, ySupport, zSupport);
                }
            }
        }

        private void writeServiceDisplacements()
        {
            var precision = $@"e2"; 
            var startComb = 1;
            var endComb = 2000000;
            var checkingDispFlag = false;
            var maxAllowDisp = +float.PositiveInfinity;

            putSeparatingLine("\n{0}SERVICE COMBINATIONS: NODAL DISPLACEMENTS", liner1);
            string str1 = $@"Displacement (Dx, Dy, Dz): ";
            str1 += UnitSystem2.GetUnitLabel(UnitSystem2.UnitType2.Inches);
            writeLines(@"{0}{1}" + "\n", liner3, str1);
            str1 = " ";
            writeLines("{0}{1}", liner3, str1);
            int numberOfCombinations = model.LoadCombinations.Count(a=>a.LoadLevel == LoadLevel.Service);
            for (var combIndex = 0; combIndex < numberOfCombinations; combIndex++)
            {
                var checker = false;
                str1 = $@"Service combination: ";
                var desStr = designCombination(combIndex);
                str1 += desStr;
                writeLines("\n" + @"{0}{1}" + "\n", liner3, str1);
                str1 = " ";
                writeLines("{0}{1}" + "\n", liner3, str1);
                str1 = $@" Node     Dx         Dy         Dz    ";
                writeLines("{0}{1}" + "\n", liner3, str1);
                str1 = $@"----- ---------- ---------- ----------";
                writeLines("{0}{1}" + "\n", liner3, str1);
                try
                {
                    int numberOfNodes = model.Nodes.Count();
                    for (var i = 0; i < numberOfNodes; ++i)
                    {
                        if (i + 1 < startComb)
                            continue;
                        if (i + 1 > endComb)
                            break;
                        var disp = results.NodeDisplacements[combIndex * numberOfNodes + i];
                        str1 = $@"{i + 1,5} {{0,10:{precision}}} {{1,10:{precision}}} {{2,10:{precision}}}";

                        str1 = string.Format(str1, disp.Dx, disp.Dy, disp.Dz);
                        if (checkingDispFlag && maxAllowDisp < Math.Abs(disp.Dz))
                        {
                            str1 += $@" *";
                            checker = true;
                        }
                        writeLines("{0}{1}" + "\n", liner3, str1);
                    }
                    if (checker)
                    {
                        writeLines("\n");
                        writeLines("{0}Notes:\n", liner3);
                        writeLines("{0}* - Dz exceeded maximum permissible out-of-plane deflection\n", liner3);
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        private void writeServiceReactions()
        {
            var funcName = $@"CPrinterOutput::write_service_reactions- ";
            var message = $@"Unexpected error";
            var startComb = 1;
            var endComb = 2000000;
            string str1;
            try
            {
                putSeparatingLine("\n{0}SERVICE COMBINATIONS: REACTIONS", liner1);
                str1 = $@"  Force (Fx, Fy, Fz): ";
                str1 += UnitSystem2.GetUnitLabel(UnitSystem2.UnitType2.Kips);
                str1 += ", Moment (Mx, My, Mz): ";
                str1 += UnitSystem2.GetUnitLabel(UnitSystem2.UnitType2.KipFeet);
                writeLines(@"{0}{1}" + "\n", liner3, str1);
                str1 = " ";
                writeLines("{0}{1}", liner3, str1);
                int numberOfCombinations = model.LoadCombinations.Count(a=>a.LoadLevel == LoadLevel.Service);
                for (var combIndex = 0; combIndex < numberOfCombinations; combIndex++)
                {
                    str1 = $@"Service combination: ";
                    var desStr = designCombination(combIndex);
                    str1 += desStr;
                    writeLines("\n" + @"{0}{1}"+"\n", liner3, str1);
                    str1 = " ";
                    writeLines("{0}{1}" + "\n", liner3, str1);
                    str1 = $@"   Node      Fx           Fy           Fz           Mx           My           Mz";
                    writeLines("{0}{1}" + "\n", liner3, str1);
                    str1 = $@"  ----- ------------ ------------ ------------ ------------ ------------ ------------";
                    writeLines("{0}{1}" + "\n", liner3, str1);
                    var numberOfNodes = model.Nodes.Count;
                    for (var i = 0; i < numberOfNodes; i++)
                    {
                        if (i + 1 < startComb)
                            continue;
                        if (i + 1 > endComb)
                            break;
                        var reaction = results.NodeReactions[combIndex][i];
                        if (reaction.ValuesHasSet == true)
                        {
                            str1 =
                                $@"  {{0,5}} {{1,12:{"e4"}}} {{2,12:{"e4"}}} {{3,12:{"e4"}}} {{4,12:{"e4"}}} {{5,12:{"e4"}}} {{6,12:{"e4"}}}";
                            str1 = string.Format(str1, i + 1, reaction.Fx, reaction.Fy, reaction.Fz, reaction.Mx,
                                reaction.My,
                                reaction.Mz);
                            writeLines("{0}{1}" + "\n", liner3, str1);
                        }
                    }
                    var load = results.SumOfLoadsAtCenterOfGravity[combIndex];
                    var reactions = results.SumOfRactionsAtCenterOfGravity[combIndex];
                    var gravcenter = results.CenterOfGravity;
                    writeLines("\n");
                    str1 =
                        $@"  Sum of forces with respect to center of gravity (X, Y) = ({gravcenter.X:f2}, {gravcenter.Y:f2}) {UnitSystem2.GetUnitLabel(UnitSystem2.UnitType2.Feet)}";
                    writeLines("{0}{1}" + "\n", liner3, str1);
                    writeLines("\n");
                    str1 =
                        $@"   Sum       Fx           Fy           Fz           Mx           My           Mz";
                    writeLines("{0}{1}" + "\n", liner3, str1);
                    str1 =
                        $@"  ----- ------------ ------------ ------------ ------------ ------------ ------------";
                    writeLines("{0}{1}" + "\n", liner3, str1);
                    str1 =
                        $@"  Loads {{0,12:{"e4"}}} {{1,12:{"e4"}}} {{2,12:{"e4"}}} {{3,12:{"e4"}}} {{4,12:{"e4"}}} {{5,12:{"e4"}}}";
                    str1 = string.Format(str1, load.Px, load.Py, load.Pz, load.Mx, load.My, load.Mz);
                    writeLines("{0}{1}" + "\n", liner3, str1);
                    str1 =
                        $@"  React {{0,12:{"e4"}}} {{1,12:{"e4"}}} {{2,12:{"e4"}}} {{3,12:{"e4"}}} {{4,12:{"e4"}}} {{5,12:{"e4"}}}";
                    str1 = string.Format(str1, reactions.Fx, reactions.Fy, reactions.Fz, reactions.Mx, reactions.My,
                        reactions.Mz);
                    writeLines("{0}{1}" + "\n", liner3, str1);
                    writeLines("\n");
                }
            }
            catch (Exception)
            {
                funcName += message;
            }
        }

        private void writeUltimatePlateInternalForce()
        {
            putSeparatingLine("\n{0}ULTIMATE COMBINATIONS: PLATE INTERNAL FORCES", liner1);
            string str1 = $@"  Axial force (Nxx, Nyy, Nxy): ";
            str1 += UnitSystem2.GetUnitLabel(UnitSystem2.UnitType2.Klf);
            str1 += ", bending moment (Mxx, Myy, Mxy): ";
            str1 += UnitSystem2.GetUnitLabel(UnitSystem2.UnitType2.KipFeetPerFoot);
            writeLines(@"{0}{1}" + "\n", liner3, str1);
            str1 = " ";
            writeLines("{0}{1}", liner3, str1);
            var startIndex = model.LoadCombinations.Count(a => a.LoadLevel == LoadLevel.Service);
            var numberOfCombinationsTotal = model.LoadCombinations.Count();
            var numberOfCombinations = numberOfCombinationsTotal;
            for (int combIndex = startIndex; combIndex < numberOfCombinations; combIndex++)
            {
                str1 = $@"Ultimate combination: ";
                var desStr = designCombination(combIndex);
                str1 += desStr;
                writeLines("\n" + @"{0}{1}" + "\n", liner3, str1);
                str1 = " ";
                writeLines("{0}{1}" + "\n", liner3, str1);
                str1 = $@"  Elem      Nxx          Nyy          Nxy          Mxx          Myy          Mxy";
                writeLines("{0}{1}" + "\n", liner3, str1);
                str1 = $@"  ---- ------------ ------------ ------------ ------------ ------------ ------------";
                writeLines("{0}{1}" + "\n", liner3, str1);
                try
                {
                    var numberOfAreaElements = model.AreaElements.Count();
                    for (int i = 0; i < numberOfAreaElements; i++)
                    {
                        var forces = results.AreaElementInternalForcesAndMoments[combIndex * numberOfAreaElements + i];
                        str1 =
                            $@"  {{0,4}} {{1,12:{"e4"}}} {{2,12:{"e4"}}} {{3,12:{"e4"}}} {{4,12:{"e4"}}} {{5,12:{"e4"}}} {{6,12:{"e4"}}}";
                        str1 = string.Format(str1, i + 1, forces.Nxx, forces.Nyy, forces.Nxy, forces.Mxx, forces.Myy,
                            forces.Mxy);
                        writeLines("{0}{1}" + "\n", liner3, str1);
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        private void writeUltimateStiffenerInternalForce()
        {
            putSeparatingLine("\n{0}ULTIMATE COMBINATIONS: STIFFENER INTERNAL FORCES", liner1);
            string str1 = $@" Internal forces (Nx, Vy, Vz): ";
            str1 += UnitSystem2.GetUnitLabel(UnitSystem2.UnitType2.Kips);
            str1 += ", internal moments (Tx, BMy, BMz): ";
            str1 += UnitSystem2.GetUnitLabel(UnitSystem2.UnitType2.KipFeet);
            writeLines(@"{0}{1}" + "\n", liner3, str1);
            str1 = " ";
            writeLines("{0}{1}", liner3, str1);
            var startIndex = model.LoadCombinations.Count(a => a.LoadLevel == LoadLevel.Service);
            var numberOfCombinationsTotal = model.LoadCombinations.Count();
            var numberOfCombinations = numberOfCombinationsTotal;
            for (int combIndex = startIndex; combIndex < numberOfCombinations; combIndex++)
            {
                str1 = $@"Ultimate combination: ";
                var desStr = designCombination(combIndex);
                str1 += desStr;
                writeLines("\n" + @"{0}{1}" + "\n", liner3, str1);
                str1 = " ";
                writeLines("{0}{1}" + "\n", liner3, str1);
                str1 = $@"  Elem  Node     Nx         Vy         Vz         Tx        BMy        BMz";
                writeLines("{0}{1}" + "\n", liner3, str1);
                str1 = $@"  ---- ----- ---------- ---------- ---------- ---------- ---------- ----------";
                writeLines("{0}{1}" + "\n", liner3, str1);
                try
                {
                    var numberOfLineElements = model.LineElements.Count();
                    for (int i = 0; i < numberOfLineElements; i++)
                    {
                        var forces = results.StiffenerInternalForces[combIndex * numberOfLineElements + i];

                        var line = model.LineElements[i];

                        str1 =
                            $@"  {{0,4}} {{1,5}} {{2,10:{"e2"}}} {{3,10:{"e2"}}} {{4,10:{"e2"}}} {{5,10:{"e2"}}} {{6,10:{"e2"}}} {{7,10:{"e2"}}}";
                        str1 = string.Format(str1, i + 1, line.StartNodeIndex+1, forces.StartForces.Nx, forces.StartForces.Vy, forces.StartForces.Vz, forces.StartForces.Tx, forces.StartForces.BMy,
                            forces.StartForces.BMz);
                        writeLines("{0}{1}" + "\n", liner3, str1);
                        str1 =
                            $@"       {{0,5}} {{1,10:{"e2"}}} {{2,10:{"e2"}}} {{3,10:{"e2"}}} {{4,10:{"e2"}}} {{5,10:{"e2"}}} {{6,10:{"e2"}}}";
                        str1 = string.Format(str1, line.EndNodeIndex+1, forces.EndForces.Nx, forces.EndForces.Vy, forces.EndForces.Vz, forces.EndForces.Tx, forces.EndForces.BMy,
                            forces.EndForces.BMz);
                        writeLines("{0}{1}" + "\n", liner3, str1);
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        private void writeUltimateReactions()
        {
            try
            {
                putSeparatingLine("\n{0}ULTIMATE COMBINATIONS: REACTIONS", liner1);
                string str1 = $@"  Force (Fx, Fy, Fz): ";
                str1 += UnitSystem2.GetUnitLabel(UnitSystem2.UnitType2.Kips);
                str1 += ", Moment (Mx, My, Mz): ";
                str1 += UnitSystem2.GetUnitLabel(UnitSystem2.UnitType2.KipFeet);
                writeLines(@"{0}{1}" + "\n", liner3, str1);
                str1 = " ";
                writeLines("{0}{1}", liner3, str1);
                var startIndex = model.LoadCombinations.Count(a => a.LoadLevel == LoadLevel.Service);
                var numberOfCombinationsTotal = model.LoadCombinations.Count();
                var numberOfCombinations = numberOfCombinationsTotal;
                for (int combIndex = startIndex; combIndex < numberOfCombinations; combIndex++)
                {
                    str1 = $@"Ultimate combination: ";
                    var desStr = designCombination(combIndex);
                    str1 += desStr;
                    writeLines("\n" + @"{0}{1}" + "\n", liner3, str1);
                    str1 = " ";
                    writeLines("{0}{1}" + "\n", liner3, str1);
                    str1 = $@"   Node      Fx           Fy           Fz           Mx           My           Mz";
                    writeLines("{0}{1}" + "\n", liner3, str1);
                    str1 = $@"  ----- ------------ ------------ ------------ ------------ ------------ ------------";
                    writeLines("{0}{1}" + "\n", liner3, str1);
                    var numberOfNodes = model.Nodes.Count;
                    for (var i = 0; i < numberOfNodes; i++)
                    {
                        var reaction = results.NodeReactions[combIndex][i];
                        if (reaction.ValuesHasSet == true)
                        {
                            str1 =
                                $@"  {{0,5}} {{1,12:{"e4"}}} {{2,12:{"e4"}}} {{3,12:{"e4"}}} {{4,12:{"e4"}}} {{5,12:{"e4"}}} {{6,12:{"e4"}}}";
                            str1 = string.Format(str1, i + 1, reaction.Fx, reaction.Fy, reaction.Fz, reaction.Mx,
                                reaction.My,
                                reaction.Mz);
                            writeLines("{0}{1}" + "\n", liner3, str1);
                        }
                    }
                    var load = results.SumOfLoadsAtCenterOfGravity[combIndex];
                    var reactions = results.SumOfRactionsAtCenterOfGravity[combIndex];
                    var gravcenter = results.CenterOfGravity;
                    writeLines("\n");
                    str1 =
                        $@"  Sum of forces with respect to center of gravity (X, Y) = ({gravcenter.X:f2}, {gravcenter.Y:f2}) {UnitSystem2.GetUnitLabel(UnitSystem2.UnitType2.Feet)}";
                    writeLines("{0}{1}" + "\n", liner3, str1);
                    writeLines("\n");
                    str1 =
                        $@"   Sum       Fx           Fy           Fz           Mx           My           Mz";
                    writeLines("{0}{1}" + "\n", liner3, str1);
                    str1 =
                        $@"  ----- ------------ ------------ ------------ ------------ ------------ ------------";
                    writeLines("{0}{1}" + "\n", liner3, str1);
                    str1 =
                        $@"  Loads {{0,12:{"e4"}}} {{1,12:{"e4"}}} {{2,12:{"e4"}}} {{3,12:{"e4"}}} {{4,12:{"e4"}}} {{5,12:{"e4"}}}";
                    str1 = string.Format(str1, load.Px, load.Py, load.Pz, load.Mx, load.My, load.Mz);
                    writeLines("{0}{1}" + "\n", liner3, str1);
                    str1 =
                        $@"  React {{0,12:{"e4"}}} {{1,12:{"e4"}}} {{2,12:{"e4"}}} {{3,12:{"e4"}}} {{4,12:{"e4"}}} {{5,12:{"e4"}}}";
                    str1 = string.Format(str1, reactions.Fx, reactions.Fy, reactions.Fz, reactions.Mx, reactions.My,
                        reactions.Mz);
                    writeLines("{0}{1}" + "\n", liner3, str1);
                    writeLines("\n");
                }
            }
            catch (Exception)
            {
            }
        }

        private void writeEnvelopeDisplacements()
        {
            var startComb = 1;
            var endComb = 2000000;
            var checkingDispFlag = false;
            var maxAllowDisp = +float.PositiveInfinity;
            putSeparatingLine("\n{0}ENVELOPE: NODAL DISPLACEMENTS", liner1);
            string str1 = $@"Displacement (Dx, Dy, Dz): ";
            str1 += "(";
            str1 += UnitSystem2.GetUnitLabel(UnitSystem2.UnitType2.Inches);
            str1 += ")";
            writeLines(@"{0}{1}" + "\n", liner3, str1);
            str1 = " ";
            writeLines("{0}{1}" + "\n", liner3, str1);
            str1 = " ";
            writeLines("{0}{1}" + "\n", liner3, str1);
            str1 = $@"  Node  Dx (+/-)  Ld_combo  Dy (+/-)  Ld_combo  Dz (+/-)  Ld_combo";
            writeLines("{0}{1}" + "\n", liner3, str1);
            str1 = $@"  ---- ---------- -------- ---------- -------- ---------- --------";
            writeLines("{0}{1}" + "\n", liner3, str1);
            try
            {
                var checker = false;
                var numberOfNodes = model.Nodes.Count();
                for (var i = 0; i < numberOfNodes; ++i)
                {
                    if (i + 1 < startComb)
                        continue;
                    if (i + 1 > endComb)
                        break;

                    var disp = results.NodeDisplacementEnvelopes[i];
                    string desPlusStr;
                    desPlusStr = designCombination(disp.Dx.MaxPositiveLoadCombinationIndex);
                    var desPlusStr1 = designCombination(disp.Dy.MaxPositiveLoadCombinationIndex);
                    var desPlusStr2 = designCombination(disp.Dz.MaxPositiveLoadCombinationIndex);
                    str1 =
                        $@"  {{0,4}} {{1,10:{"e2"}}} {{2,-8}} {{3,10:{"e2"}}} {{4,-8}} {{5,10:{"e2"}}} {{6,-8}}";
                    str1 = string.Format(str1, i + 1, disp.Dx.MaxPositiveValue, desPlusStr, disp.Dy.MaxPositiveValue,
                        desPlusStr1, disp.Dz.MaxPositiveValue, desPlusStr2);
                    if (checkingDispFlag && maxAllowDisp < Math.Abs(disp.Dz.MaxPositiveValue))
                    {
                        str1 += " *";
                        checker = true;
                    }
                    writeLines(@"{0}{1}" + "\n", liner3, str1);
                    desPlusStr = designCombination(disp.Dx.MinNegativeLoadCombinationIndex);
                    desPlusStr1 = designCombination(disp.Dy.MinNegativeLoadCombinationIndex);
                    desPlusStr2 = designCombination(disp.Dz.MinNegativeLoadCombinationIndex);
                    str1 =
                        $@"       {{0,10:{"e2"}}} {{1,-8}} {{2,10:{"e2"}}} {{3,-8}} {{4,10:{"e2"}}} {{5,-8}}";
                    str1 = string.Format(str1, disp.Dx.MinNegativeValue, desPlusStr, disp.Dy.MinNegativeValue,
                        desPlusStr1, disp.Dz.MinNegativeValue, desPlusStr2);
                    if (checkingDispFlag && maxAllowDisp < Math.Abs(disp.Dz.MinNegativeValue))
                    {
                        str1 += " *";
                        checker = true;
                    }
                    writeLines(@"{0}{1}" + "\n", liner3, str1);
                }
                if (checker)
                {
                    writeLines("\n");
                    writeLines("{0}Notes:\n", liner3);
                    writeLines("{0}* - Dz exceeded maximum permissible out-of-plane deflection\n", liner3);
                }
            }
            catch (Exception)
            {
            }
        }

        private void writeEnvelopePlateReinforcement()
        {
            var appliedDesignCode = model.Options.DesignOptions.DesignCode;
            bool isJointDesign;
            switch (appliedDesignCode)
            {
                case DesignCodes.Undefined:
                    throw new ArgumentOutOfRangeException();
                case DesignCodes.CSA94:
                case DesignCodes.CSA04:
                case DesignCodes.CSA14:
                    isJointDesign = false;
                    break;
                case DesignCodes.ACI02:
                case DesignCodes.ACI05:
                case DesignCodes.ACI08:
                case DesignCodes.ACI11:
                case DesignCodes.ACI14:
                    isJointDesign = true;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            bool itHas = false;
            string str1;
            putSeparatingLine("\n{0}ENVELOPE: PLATE FLEXURE REINFORCEMENT", liner1);
            str1 = $@"  Total required area of steel (As): ";
            str1 += UnitSystem2.GetUnitLabel(UnitSystem2.UnitType2.SquareInchesPerFoot);
            writeLines(@"{0}{1}" + "\n", liner3, str1);
            if (isJointDesign)
            {
                str1 = $@"  Bending moment (Mu): ";
                str1 += UnitSystem2.GetUnitLabel(UnitSystem2.UnitType2.KipFeetPerFoot);
                str1 += ", axial force (Nu): ";
                str1 += UnitSystem2.GetUnitLabel(UnitSystem2.UnitType2.Klf);
            }
            else
            {
                str1 = $@"  Bending moment (Mf): ";
                str1 += UnitSystem2.GetUnitLabel(UnitSystem2.UnitType2.KipFeetPerFoot);
                str1 += ", axial force (Nf): ";
                str1 += UnitSystem2.GetUnitLabel(UnitSystem2.UnitType2.Klf);
            }
            writeLines(@"{0}{1}" + "\n", liner3, str1);
            str1 = " ";
            writeLines("{0}{1}" + "\n", liner3, str1);
            str1 = " ";
            writeLines("{0}{1}" + "\n", liner3, str1);

            if (isJointDesign)
            {
                str1 = $@"  Elem Curtains  Direction     Mu (x/y)     Nu (x/y) Ld_combo  As (x/y)  ro(%) Tie";
            }
            else
            {
                str1 = $@"  Elem Curtains  Direction     Mf (x/y)     Nf (x/y) Ld_combo  As (x/y)  ro(%) Tie";
            }
            writeLines("{0}{1}" + "\n", liner3, str1);
            str1 = $@"  ---- -------- ---------- ------------ ------------ -------- ---------- ----- ---";
            writeLines("{0}{1}" + "\n", liner3, str1);
            try
            {
                var elementCountAnals = model.AreaElements.Count();
                var combCountAnals = model.LoadCombinations.Count(a=>a.LoadLevel == LoadLevel.Service);
                for (int elemIndex = 0; elemIndex < elementCountAnals; elemIndex++)
                {
                    string str2;
                    var desPlusStr = "";
                    var reinfo = results.PlateFlexureReinforcementEnvelopes[elemIndex];
                    if (reinfo.DesignStatus_h <= DesignStatus.Pass_UseTies)
                    {
                        desPlusStr = designCombination(reinfo.CombinationIndex_h);
                        str1 =
                            $@"  {{0,4}} {{1,8}} {{2,10}} {{3,12:{"e4"}}} {{4,12:{"e4"}}} {{5,-8}} {{6,10:{"e2"}}} {{7,5:f2}}";
                        str1 = string.Format(str1, elemIndex + 1, reinfo.NumCurtains, $@"Horizontal", reinfo.Mu_h,
                            reinfo.Pu_h, desPlusStr, reinfo.AreaOfSteel_h, reinfo.RatioOfSteel_h);
                    }
                    else if (reinfo.DesignStatus_h == DesignStatus.Fail_RequiredRFTExceedMaximum)
                    {
                        desPlusStr = designCombination(reinfo.CombinationIndex_h);
                        str1 = $@"  {{0,4}} {{1,8}} {{2,10}} {{3,12:{"e4"}}} {{4,12:{"e4"}}} {{5,-8}} -Exceed maximum-";
                        str1 = string.Format(str1, elemIndex + 1, reinfo.NumCurtains, $@"Horizontal", reinfo.Mu_h,
                            reinfo.Pu_h, desPlusStr);
                    }
                    else
                    {
                        str2 = messageReinforcementMap(reinfo.DesignStatus_h);
                        str1 = $@"  {{0,4}} {{1,8}} {{2,10}} {{3,10}}";
                        str1 = string.Format(str1, elemIndex + 1, reinfo.NumCurtains, $@"Horizontal", str2);
                    }
                    writeLines("{0}{1}" + "\n", liner3, str1);
                    if (reinfo.DesignStatus_v <= DesignStatus.Pass_UseTies)
                    {
                        var tie = "";
                        if (reinfo.DesignStatus_v == DesignStatus.Pass_UseTies)
                        {
                            tie = " * ";
                            itHas = true;
                        }
                        desPlusStr = designCombination(reinfo.CombinationIndex_v);
                        str1 =
                            $@"                {{0,10}} {{1,12:{"e4"}}} {{2,12:{"e4"}}} {{3,-8}} {{4,10:{"e2"}}} {{5,5:f2}}{{6}}";
                        str1 = string.Format(str1, $@"  Vertical", reinfo.Mu_v, reinfo.Pu_v, desPlusStr,
                            reinfo.AreaOfSteel_v, reinfo.RatioOfSteel_v,
                            tie);
                    }
                    else if (reinfo.DesignStatus_v == DesignStatus.Fail_RequiredRFTExceedMaximum)
                    {
                        desPlusStr = designCombination(reinfo.CombinationIndex_v);
                        str1 = $@"                {{0,10}} {{1,12:{"e4"}}} {{2,12:{"e4"}}} {{3,-8}} -Exceed maximum-";
                        str1 = string.Format(str1, $@"  Vertical", reinfo.Mu_v, reinfo.Pu_v, desPlusStr);
                    }
                    else
                    {
                        str2 = messageReinforcementMap(reinfo.DesignStatus_v);
                        str1 = $@"                {{0,10}} {{1,10}}";
                        str1 = string.Format(str1, $@"  Vertical", str2);
                    }
                    writeLines("{0}{1}" + "\n", liner3, str1);
                }
                if (itHas)
                {
                    str1 = $@"  Note:";
                    writeLines("{0}{1}" + "\n", liner3, str1);
                    str1 = $@"  =====";
                    writeLines("{0}{1}" + "\n", liner3, str1);
                    str1 = $@"  * - Ties required for vertical reinforcement in compression";
                    if (model.Options.DesignOptions.DesignCode == DesignCodes.CSA04 || model.Options.DesignOptions.DesignCode == DesignCodes.CSA14)
                    {
                        str1 += " with bar sizes above 20M";
                    }
                    writeLines("{0}{1}" + "\n", liner3, str1);
                }
            }
            catch (Exception)
            {
            }
        }

        private void writeEnvelopeStiffenerReinforcement()
        {
            string str1;
            putSeparatingLine("\n{0}ENVELOPE: STIFFENER REINFORCEMENT SUMMARY", liner1);
            str1 = $@"  As, Al: ";
            str1 += UnitSystem2.GetUnitLabel(UnitSystem2.UnitType2.SquareInches);
            writeLines(@"{0}{1}" + "\n", liner3, str1);
            str1 = $@"  Av/s, At/s: ";
            str1 += UnitSystem2.GetUnitLabel(UnitSystem2.UnitType2.SquareInchesPerFoot);
            writeLines(@"{0}{1}" + "\n", liner3, str1);
            str1 = $@"  Maximum allowable stirrup spacing (Max. sp.): ";
            str1 += UnitSystem2.GetUnitLabel(UnitSystem2.UnitType2.Inches);
            writeLines(@"{0}{1}" + "\n", liner3, str1);
            str1 = " ";
            writeLines("{0}{1}" + "\n", liner3, str1);
            str1 = $@"  Note:";
            writeLines("{0}{1}" + "\n", liner3, str1);
            str1 = $@"  =====";
            writeLines("{0}{1}" + "\n", liner3, str1);
            str1 = $@"  As: Longitudinal Reinforcement required to resist flexure";
            writeLines("{0}{1}" + "\n", liner3, str1);
            str1 = $@"  Al: Longitudinal Reinforcement required to resist torsion";
            writeLines("{0}{1}" + "\n", liner3, str1);
            str1 = $@"  Av/s: transverse reinforcement required to resist shear and torsion";
            writeLines("{0}{1}" + "\n", liner3, str1);
            str1 = $@"  At/s: transverse reinforcement required to resist torsion only";
            writeLines("{0}{1}" + "\n", liner3, str1);
            str1 = " ";
            writeLines("{0}{1}" + "\n", liner3, str1);
            str1 = " ";
            writeLines("{0}{1}" + "\n", liner3, str1);
            str1 = $@"        ___Longitudinal RFT__ ___________Transverse RFT________________";
            writeLines("{0}{1}" + "\n", liner3, str1);
            str1 = $@"   Elem    As          Al       Av/s(y)    Av/s(z)     At/s    Max. sp. ";
            writeLines("{0}{1}" + "\n", liner3, str1);
            str1 = $@"  ----- ---------- ---------- ---------- ---------- ---------- --------";
            writeLines("{0}{1}" + "\n", liner3, str1);
            try
            {
                var numberOfStiffenerElements = model.LineElements.Count();
                for (int elemIndex = 0; elemIndex < numberOfStiffenerElements; elemIndex++)
                {
                    var reinfo = results.StiffenerReinforcementEnvelopeSummary[elemIndex];
                    if ((reinfo.DesignStatusFlexure == DesignStatus.DESIGN_PASS) &&
                        (reinfo.DesignStatusShear == DesignStatus.DESIGN_PASS))
                    {
                        if (reinfo.MaxSpacing > 0)
                        {
                            str1 =
                                $@"  {{0,5}} {{1,10:{"e2"}}} {{2,10:{"e2"}}} {{3,10:{"e2"}}} {{4,10:{"e2"}}} {{5,10:{"e2"}}} {{6,8:f2}}";
                            str1 = string.Format(str1, elemIndex + 1, reinfo.As, reinfo.Al, reinfo.Avs_y, reinfo.Avs_z,
                                reinfo.Ats, reinfo.MaxSpacing);
                        }
                        else
                        {
                            str1 =
                                $@"  {{0,5}} {{1,10:{"e2"}}} {{2,10:{"e2"}}} {{3,10:{"e2"}}} {{4,10:{"e2"}}} {{5,10:{"e2"}}}      N/R";
                            str1 = string.Format(str1, elemIndex + 1, reinfo.As, reinfo.Al, reinfo.Avs_y, reinfo.Avs_z,
                                reinfo.Ats);
                        }
                    }
                    else
                    {
                        string str2, str3;
                        if (reinfo.DesignStatusFlexure == DesignStatus.DESIGN_PASS)
                        {
                            str2 = $@"{{0,10:{"e2"}}}";
                            str2 = string.Format(str2, reinfo.As);
                        }
                        else
                        {
                            str2 = $@"--Failed--";
                        }
                        if (reinfo.DesignStatusShear == DesignStatus.DESIGN_PASS)
                        {
                            if (reinfo.MaxSpacing > 0)
                            {
                                str3 =
                                    $@"{{0,10:{"e2"}}} {{1,10:{"e2"}}} {{2,10:{"e2"}}} {{3,10:{"e2"}}} {{4,8:f2}}";
                                str3 = string.Format(str3, reinfo.Al, reinfo.Avs_y, reinfo.Avs_z, reinfo.Ats,
                                    reinfo.MaxSpacing);
                            }
                            else
                            {
                                str3 =
                                    $@"{{0,10:{"e2"}}} {{1,10:{"e2"}}} {{2,10:{"e2"}}} {{3,10:{"e2"}}}      N/R";
                                str3 = string.Format(str3, reinfo.Al, reinfo.Avs_y, reinfo.Avs_z, reinfo.Ats);
                            }
                        }
                        else if (reinfo.DesignStatusShear == DesignStatus.Fail_ShearStreessExceedMaximum_y)
                        {
                            str3 = $@"------Shear design failed due to Vy & T-------------";
                        }
                        else if (reinfo.DesignStatusShear == DesignStatus.Fail_ShearStreessExceedMaximum_z)
                        {
                            str3 = $@"------Shear design failed due to Vz & T-------------";
                        }
                        else
                        {
                            str3 = $@"Design failed: Cover is too large ------------------";
                        }
                        str1 = $@"  {{0,5}} {{1,-10}} {{2,-10}}";
                        str1 = string.Format(str1, elemIndex + 1, str2, str3);
                    }
                    writeLines("{0}{1}" + "\n", liner3, str1);
                }
            }
            catch (Exception)
            {
            }
        }

        private void writeDisclaimer()
        {
            writeLines("\n\n\n");
            writeLines("\n\n");
            writeLines(logo);
            writeLines("\n\n\n\n\n\n");
            putSeparatingLine(separatingLineSize-2);
            writeLines(headline); 
            putSeparatingLine(separatingLineSize - 2);
            writeLines("\n\n\n\n\n");
            writeLines(disclaimer);
            writeLines("\n\n\n");
        }

        private void OrganizeReport()
        {
            UnitSystem2.UseMetric = model.Options.EnvironmentOptions.MetricUnitForUI;

            writeDisclaimer();
            organizeData();

            writeLoadCombinationDefinitions();
            writeAreaElementDefinitions();

            writeServiceDisplacements();
            writeServiceReactions();
            writeUltimatePlateInternalForce();
            WriteCrossSectionalForces();
            writeUltimateStiffenerInternalForce();
            writeUltimateReactions();

            writeEnvelopeDisplacements();
            writeEnvelopePlateReinforcement();

            if ((model.Options.DesignOptions.WallShearDesign) > DesignOptions.WallShearDesigns.No)
            {
                writeEnvelopeWallConcreteShearStrength();
            }

            writeEnvelopeStiffenerReinforcement();
        }

        internal void WriteCrossSectionalForces()
        {
            string str1;
            var sign = new String[] {"-", "+"};
            
            putSeparatingLine("\n{0}ULTIMATE COMBINATIONS: CROSS-SECTIONAL FORCES", liner1);
            str1 = $@"  Force (Vux, Nuy, Vuz): ";
            str1 += UnitSystem2.GetUnitLabel(UnitSystem2.UnitType2.Kips);
            str1 += ", Moment (Mux, Muy, Muz): ";
            str1 += UnitSystem2.GetUnitLabel(UnitSystem2.UnitType2.KipFeet);
            writeLines(@"{0}{1}" + "\n", liner3, str1);
            str1 = $@"  Y-coordinate, X-centroid: ";
            str1 += UnitSystem2.GetUnitLabel(UnitSystem2.UnitType2.Feet);
            writeLines(@"{0}{1}" + "\n", liner3, str1);
            str1 = " ";
            writeLines("{0}{1}", liner3, str1);
            var startIndex = model.LoadCombinations.Count(a => a.LoadLevel == LoadLevel.Service);
            var numberOfCombinationsTotal = model.LoadCombinations.Count();
            var numberOfCombinations = numberOfCombinationsTotal;
            try
            {
                for (int combIndex = startIndex; combIndex < numberOfCombinations; combIndex++)
                {
                    str1 = $@"Ultimate combination: ";
                    var desStr = designCombination(combIndex);
                    str1 += desStr;
                    writeLines("\n" + @"{0}{1}" + "\n", liner3, str1);
                    str1 = " ";
                    writeLines("{0}{1}" + "\n", liner3, str1);
                    str1 =
                        $@"  ___Horizontal Wall Section____ ____________In-plane Forces___________ __________Out-of-plane Forces_________";
                    writeLines("{0}{1}" + "\n", liner3, str1);
                    str1 =
                        $@"  No.  Y-coordinate  X-centroid      Vux          Nuy          Muz          Vuz          Mux          Muy     ";
                    writeLines("{0}{1}" + "\n", liner3, str1);
                    str1 =
                        $@"  ---- ------------ ------------ ------------ ------------ ------------ ------------ ------------ ------------";
                    writeLines("{0}{1}" + "\n", liner3, str1);
                    var numberOfWallSections = model.Rows.Count;
                    for (var i = 0; i < numberOfWallSections; i++)
                    {
                        var wall = model.Rows[i];
                        for (int s = 0; s < 2; s++)
                        {
                            var result = results.CrossSectionalForces[
                                combIndex * numberOfWallSections * 2 + i * 2 + s];
                            str1 =
                                $@"  {{0,3}}{{1,1}} {{2,12:f3}} {{3,12:f3}} {{4,12:{"e4"}}} {{5,12:{"e4"}}} {{6,12:{"e4"}}} {{7,12:{"e4"}}} {{8,12:{"e4"}}} {{9,12:{"e4"}}}";
                            str1 = string.Format(str1, i + 1, sign[s], wall, result.XCentroid, result.Vux, result.Nuy,
                                result.Muz,
                                result.Vuz, result.Mux, result.Muy);
                            writeLines("{0}{1}" + "\n", liner3, str1);
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }
        private void writeEnvelopeWallConcreteShearStrength()
        {
            string str1;
            var sign = new String[] { "-", "+" };
            var startWall = 1;
            var endWall = 2000000;
            var axes = new String[] { "x", "z" };
            var shearTypes = new string[] {"In-plane Shear", "Out-of-plane Shear" };
            try
            {
                putSeparatingLine("\n{0}ENVELOPE: WALL CONCRETE SHEAR STRENGTH", liner1);
                for (int a = 0; a < 2; a++)
                {
                    var list = (a == 0) ? results.WallConcreteInPlaneShearStrengthEnvelopes : results.WallConcreteOutOfPlaneShearStrengthEnvelopes;
                    str1 = " ";
                    writeLines("{0}{1}" + "\n", liner3, str1);
                    str1 = $@"{shearTypes[a]}";
                    writeLines("{0}{1}" + "\n", liner3, str1);
                    str1 = new string('-', shearTypes[a].Length);
                    writeLines("{0}{1}" + "\n", liner3, str1);
                    str1 = " ";
                    writeLines("{0}{1}" + "\n", liner3, str1);
                    str1 = $@"  Y-coordinate: ";
                    str1 += UnitSystem2.GetUnitLabel(UnitSystem2.UnitType2.Feet);
                    writeLines("{0}{1}" + "\n", liner3, str1);
                    str1 = $@"  (+) Horizontal cross-section above Y-coordinate";
                    writeLines("{0}{1}" + "\n", liner3, str1);
                    str1 = $@"  (-) Horizontal cross-section below Y-coordinate";
                    writeLines("{0}{1}" + "\n", liner3, str1);
                    str1 = (a == 0) ? $@"  Force (Nuy, Vux): " : $@"  Force (Nuy, Vuz): ";
                    str1 += UnitSystem2.GetUnitLabel(UnitSystem2.UnitType2.Kips);
                    writeLines("{0}{1}" + "\n", liner3, str1);
                    str1 = (a == 0) ? $@"  Moment (Muz): " : $@"  Moment (Mux): ";
                    str1 += UnitSystem2.GetUnitLabel(UnitSystem2.UnitType2.KipFeet);
                    writeLines("{0}{1}" + "\n", liner3, str1);
                    str1 = string.Format(@"  Wall concrete shear strength (Vc{0}): {1}", (a == 0)? 'x' : 'z', UnitSystem2.GetUnitLabel(UnitSystem2.UnitType2.Kips));
                    writeLines("{0}{1}" + "\n", liner3, str1);
                    str1 = " ";
                    writeLines("{0}{1}" + "\n", liner3, str1);
                    str1 =
                        $@"  __Cross-section__ _____________Cross-sectional Forces____________ __Strength__";
                    writeLines("{0}{1}" + "\n", liner3, str1);
                    if (a == 0)
                    {
                        str1 =
                            $@"  No.  Y-coordinate Ld_combo      Nuy          Muz          Vux        Phi*Vcx";
                    }
                    else
                    {
                        str1 =
                            $@"  No.  Y-coordinate Ld_combo      Nuy          Mux          Vuz        Phi*Vcz";
                    }
                    writeLines("{0}{1}" + "\n", liner3, str1);
                    str1 =
                        $@"  ---- ------------ -------- ------------ ------------ ------------ ------------";
                    writeLines("{0}{1}" + "\n", liner3, str1);

                    var shearCheck = false;
                    var halfShearCheck = false;
                    var shearDesignFlag = model.Options.DesignOptions.WallShearDesign;
                    if ((int) shearDesignFlag > 0)
                    {
                        var numberOfCombinations = model.LoadCombinations.Count(c => c.LoadLevel == LoadLevel.Service);
                        var numberOfWallSections = model.Rows.Count;
                        var idx = Math.Max(0, startWall - 1);
                        var limit = (endWall) > -1 ?
                            Math.Min(numberOfWallSections, endWall) : numberOfWallSections;
                        for (int i = idx; i < limit; i++)
                        {
                            var wall = model.Rows[i];
                            for (short s = 0; s < 2; s++)
                            {
                                WallConcreteShearStrengthEnvelope result = list[i * 2 + s];
                                var desStr = designCombination(result.LoadConbinationIndex);

                                if ((i == 0 && s == 0) || (i == numberOfWallSections - 1 && s == 1))
                                    continue;

                                str1 =
                                    $@"  {{0,3}}{{1,1}} {{2,12:f3}} {{3,-8}} {{4,12:{"e4"}}} {{5,12:{"e4"}}} {{6,12:{"e4"}}} {{7,12:{"e4"}}}";

                                str1 = string.Format(str1, i + 1, sign[s], wall, desStr, result.Nu, result.Mu, result.Vu,
                                    result.PhiVc);
                                if (Math.Abs(result.Vu)> result.PhiVc)
                                {
                                    str1 += $@" *";
                                    shearCheck = true;
                                }
                                else if (Math.Abs(result.Vu) > 0.5 * result.PhiVc)
                                {
                                    str1 += $@" #";
                                    halfShearCheck = true;
                                }
                                writeLines("{0}{1}" + "\n", liner3, str1);
                            }
                        }
                        if (shearCheck | halfShearCheck)
                        {
                            str1 = string.Format(" ");
                            writeLines("{0}{1}" + "\n", liner3, str1);
                            str1 = string.Format($@"  Notes:");
                            writeLines("{0}{1}" + "\n", liner3, str1);
                            if (shearCheck)
                            {
                                str1 = string.Format(@"  * - Shear force Vu{0} exceeds Phi*Vc{1}", axes[a], axes[a]);
                                writeLines("{0}{1}" + "\n", liner3, str1);
                            }
                            if (halfShearCheck)
                            {
                                str1 = string.Format(@"  # - Shear force Vu{0} exceeds 0.5*Phi*Vc{1}", axes[a], axes[a]);
                                writeLines("{0}{1}" + "\n", liner3, str1);
                            }
                        }
                    }
                    else
                    {
                        str1 =
                            $@"  *** Design is not done ***";
                        writeLines("{0}{1}" + "\n", liner3, str1);
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Writes the report of the model and its results to actual.txt in the folder of the given file
        /// and, when WinMerge is installed, compares it with expected.txt in the same folder
        /// </summary>
        /// <param name="mod"></param>
        /// <param name="res"></param>
        /// <param name="filename"></param>
        internal static void WriteReportFile(Model mod, Results res, string filename)
        {
            string actualFilePath = Path.Combine(Path.GetDirectoryName(filename), "actual.txt");
            string expectedFilePath = Path.Combine(Path.GetDirectoryName(filename), "expected.txt");

            var printer = new TextReportGenerator()
            {
                model = mod,
                results = res,
            };

            printer.OrganizeReport();

            File.WriteAllLines(actualFilePath, printer._report);

            printer.launchDiffTool(actualFilePath, expectedFilePath);
        }

        private void launchDiffTool(string actualFilePath, string expectedFilePath)
        {
            if (File.Exists(@"C:\Program Files\WinMerge\WinMergeU.exe") && File.Exists(actualFilePath) && File.Exists(expectedFilePath))
            {
                new Process
                {
                    StartInfo =
                    {
                        FileName = @"C:\Program Files\WinMerge\WinMergeU.exe",
                        Arguments = @"/e /s /u /wl /wr /dl [TT] /dr [RT] [TF] [RF]"
                                                .Replace("[TF]", "\"" + expectedFilePath + "\"")
                                                .Replace("[RF]", "\"" + actualFilePath + "\"")
                                                .Replace("[TT]", "\"Expected\"").Replace("[RT]", "\"Actual\"")
                    }
                }.Start();
            }
        }

        private void writeLines(string text, params object[] parameters)
        {
            if ((parameters != null) && (parameters.Length != 0))
                text = string.Format(text, parameters);

            var lines = text.Split('\n');

            _report[_report.Count - 1] += lines.First();

            for (int i = 1; i < lines.Length; ++i)
            {
                _report.Add(lines[i]);
            }
        }

        private void writeLines(IEnumerable<string> strings)
        {
            foreach (var line in strings)
            {
                writeLines(line);
            }
        }

        /// <summary>
        /// Returns message regarding the set reinforcement bars design
        /// </summary>
        /// <param name="itemHDesignStatus_19"></param>
        /// <returns>Message of set reinforcement bars design</returns>
        private string messageReinforcementMap(DesignStatus itemHDesignStatus_19)
        {
            string str;
            switch (itemHDesignStatus_19)
            {
                case DesignStatus.DESIGN_PASS:
                case DesignStatus.Pass_UseTies:
                    str = "";
                    break;
                case DesignStatus.Fail_MustUseTwoCurtains:
                    str = $@" --- Design failed: Two curtains must be used ---";
                    break;
                case DesignStatus.Fail_RequiredRFTExceedMaximum:
                    str = $@" --- Design failed: Required RFT exceeds maximum ---";
                    break;
                case DesignStatus.Fail_RFTOutOfSection:
                    str = $@" --- Design failed: RFT lies outside section ---";
                    break;
                case DesignStatus.Fail_CoverTooLarge:
                    str = $@" --- Design failed: Cover is too large ---";
                    break;
                case DesignStatus.Fail_MinRFTExceedMaximum:
                    str = $@" --- Design failed: Minimum RFT exceeds maximum ---";
                    break;
                case DesignStatus.Fail_ShearStreessExceedMaximum_y:
                    str = $@" --- Design failed: Shear streess exceed maximum ---";
                    break;
                case DesignStatus.Fail_ShearStreessExceedMaximum_z:
                    str = $@" --- Design failed: Shear streess exceed maximum ---";
                    break;
                default:
                    str = $@" --- Design failed: Minimum RFT exceeds maximum ---";
                    break;
            }
            return str;
        }

        /// <summary>
        /// Returns string of design flags
        /// </summary>
        /// <param name="combIndex"></param>
        /// <returns>string of design flags</returns>
        private string designCombination(int combIndex)
        {
            if (combIndex < 0)
                return "N/A";

            var comb = model.LoadCombinations[combIndex];
            var idx = comb.LoadLevel == LoadLevel.Service
                ? combIndex
                : (combIndex - model.LoadCombinations.Count(a=>a.LoadLevel == LoadLevel.Service));
            if (comb.LoadLevel == LoadLevel.Service)
                return $@"s{idx + 1}";
            else
            {
                return $@"u{idx + 1}";
            }
        }
    }
}
