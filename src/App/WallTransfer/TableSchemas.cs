/*
 * Defines the column layout for each table code the transfer format carries: an ordered array of
 * named, typed columns per TableCode. The reader looks up a table's column types here to parse
 * each data row token by token. TableStorage keeps the returned array when it is built, so
 * TextStorage formats values in the same order. Column position is the only link between a value
 * and its column in the text lines, since neither the reader nor TextStorage uses the names.
 */
using AldaRen.brivaNix.Business;

using System.Collections.Generic;

namespace App.WallTransfer
{
    /// <summary>
    /// Holds only static members. The type given to a column fixes how its text is parsed:
    /// Int_Index as uint, Int_U8 as byte, Int_S32 as int, Float_Double as an invariant-culture
    /// double, and Bool as true only for "1". So a LoadCase token of 300 throws OverflowException,
    /// as does a negative token in an Int_Index column.
    /// </summary>
    internal sealed class TableSchemas
    {
        /// <summary>
        /// Twenty-two table codes, each mapped to its columns in file order. Example: a Nodes row
        /// with X 1.5, Y 0 and Z 3 is written as "1.5,0,3" and read back as three doubles; an
        /// AreaLoadAssignments line "4,2,0,0,-1.5" reads as 4u, byte 2 and three doubles.
        /// Inserting, removing or reordering a column changes how existing files parse, and a
        /// second entry with the same key makes the collection initializer's Add throw, so the type
        /// initializer fails on first use.
        /// </summary>
        private static readonly Dictionary<TableCode, TableColumn[]> columnsByTable = new Dictionary<TableCode, TableColumn[]>() {
                    { TableCode.Nodes,
                        new[] {
                            TableColumn.Create( "X", ColumnType.Float_Double ),
                            TableColumn.Create( "Y", ColumnType.Float_Double ),
                            TableColumn.Create( "Z", ColumnType.Float_Double ),
                        }
                    },
                    { TableCode.NodeRestraintAssignments,
                        new[] {
                            TableColumn.Create( "NodeIndex", ColumnType.Int_Index ),
                            TableColumn.Create( "DX", ColumnType.Bool ),
                            TableColumn.Create( "DY", ColumnType.Bool ),
                            TableColumn.Create( "DZ", ColumnType.Bool ),
                            TableColumn.Create( "RX", ColumnType.Bool ),
                            TableColumn.Create( "RY", ColumnType.Bool ),
                            TableColumn.Create( "RZ", ColumnType.Bool ),
                        }
                    },
                    { TableCode.ConcreteMaterials,
                        new[] {
                            TableColumn.Create( "CompressiveStrength (fc)", ColumnType.Float_Double ),
                            TableColumn.Create( "YoungModulus (Ec)", ColumnType.Float_Double ),
                            TableColumn.Create( "PoissonRatio (vc)", ColumnType.Float_Double ),
                            TableColumn.Create( "UnitWeight (wc)", ColumnType.Float_Double ),
                            TableColumn.Create( "IsPrecast", ColumnType.Bool ),
                        }
                    },
                    { TableCode.SteelMaterials,
                        new[] {
                            TableColumn.Create( "YieldStrength (fy)", ColumnType.Float_Double ),
                            TableColumn.Create( "YoungModulus (Es)", ColumnType.Float_Double ),
                        }
                    },
                    { TableCode.PlateCrackingCoefficients,
                        new[] {
                            TableColumn.Create( "InPlaneService", ColumnType.Float_Double ),
                            TableColumn.Create( "OutofPlaneService", ColumnType.Float_Double ),
                            TableColumn.Create( "InPlaneUltimate", ColumnType.Float_Double ),
                            TableColumn.Create( "OutofPlaneUltimate", ColumnType.Float_Double ),
                        }
                    },
                    { TableCode.PlateDesignCriteria,
                        new[] {
                            TableColumn.Create( "CurtainsNumber", ColumnType.Int_S32 ),
                            TableColumn.Create( "MinRatioOfHorizontalReinforcement", ColumnType.Float_Double ),
                            TableColumn.Create( "MaxRatioOfHorizontalReinforcement", ColumnType.Float_Double ),
                            TableColumn.Create( "MinRatioOfVerticalReinforcement", ColumnType.Float_Double ),
                            TableColumn.Create( "MaxRatioOfVerticalReinforcement", ColumnType.Float_Double ),
                            TableColumn.Create( "CoverToXReinforcement", ColumnType.Float_Double ),
                            TableColumn.Create( "CoverToYReinforcement", ColumnType.Float_Double ),
                            TableColumn.Create( "CoverToXReinforcement2", ColumnType.Float_Double ),
                            TableColumn.Create( "CoverToYReinforcement2", ColumnType.Float_Double ),
                            TableColumn.Create( "OneCurtainInThickWalls", ColumnType.Bool ),
                            TableColumn.Create( "AllowMinimumBelowCode", ColumnType.Bool ),
                        }
                    },
                    { TableCode.PointLoadAssignments,
                        new[] {
                            TableColumn.Create( "NodeIndex", ColumnType.Int_Index ),
                            TableColumn.Create( "LoadCase", ColumnType.Int_U8 ),
                            TableColumn.Create( "Px", ColumnType.Float_Double ),
                            TableColumn.Create( "Py", ColumnType.Float_Double ),
                            TableColumn.Create( "Pz", ColumnType.Float_Double ),
                            TableColumn.Create( "Mx", ColumnType.Float_Double ),
                            TableColumn.Create( "My", ColumnType.Float_Double ),
                            TableColumn.Create( "Mz", ColumnType.Float_Double ),
                            TableColumn.Create( "Eccentricity", ColumnType.Float_Double ),
                        }
                    },
                    { TableCode.LineLoadAssignments,
                        new[] {
                            TableColumn.Create( "StartNodeIndex", ColumnType.Int_Index ),
                            TableColumn.Create( "EndNodeIndex", ColumnType.Int_Index ),
                            TableColumn.Create( "LoadCase", ColumnType.Int_U8 ),
                            TableColumn.Create( "Px", ColumnType.Float_Double ),
                            TableColumn.Create( "Py", ColumnType.Float_Double ),
                            TableColumn.Create( "Pz", ColumnType.Float_Double ),
                            TableColumn.Create( "Eccentricity", ColumnType.Float_Double ),
                        }
                    },
                    { TableCode.AreaLoadAssignments,
                        new[] {
                            TableColumn.Create( "PlateElementIndex", ColumnType.Int_Index ),
                            TableColumn.Create( "LoadCase", ColumnType.Int_U8 ),
                            TableColumn.Create( "Px", ColumnType.Float_Double ),
                            TableColumn.Create( "Py", ColumnType.Float_Double ),
                            TableColumn.Create( "Pz", ColumnType.Float_Double ),
                        }
                    },
                    { TableCode.PointSprings,
                        new[] {
                            TableColumn.Create( "Dx", ColumnType.Float_Double ),
                            TableColumn.Create( "Dy", ColumnType.Float_Double ),
                            TableColumn.Create( "Dz", ColumnType.Float_Double ),
                            TableColumn.Create( "Rx", ColumnType.Float_Double ),
                            TableColumn.Create( "Ry", ColumnType.Float_Double ),
                            TableColumn.Create( "Rz", ColumnType.Float_Double ),
                        }
                    },
                    { TableCode.PointSpringAssignments,
                        new[] {
                            TableColumn.Create( "PointSpringIndex", ColumnType.Int_Index ),
                            TableColumn.Create( "NodeIndex", ColumnType.Int_Index ),
                        }
                    },
                    { TableCode.AreaElements,
                        new[] {
                            TableColumn.Create( "BottomLeftNodeIndex", ColumnType.Int_Index ),
                            TableColumn.Create( "BottomRightNodeIndex", ColumnType.Int_Index ),
                            TableColumn.Create( "TopLeftNodeIndex", ColumnType.Int_Index ),
                            TableColumn.Create( "TopRightNodeIndex", ColumnType.Int_Index ),
                            TableColumn.Create( "Thickness", ColumnType.Float_Double ),
                            TableColumn.Create( "ConcreteMaterialIndex", ColumnType.Int_Index ),
                            TableColumn.Create( "SteelMaterialIndex", ColumnType.Int_Index ),
                            TableColumn.Create( "CrackingCoefficientIndex", ColumnType.Int_Index ),
                            TableColumn.Create( "DesignCriteriaIndex", ColumnType.Int_Index ),
                        }
                    },
                    { TableCode.LineElements,
                        new[] {
                            TableColumn.Create( "StartNodeIndex", ColumnType.Int_Index ),
                            TableColumn.Create( "EndNodeIndex", ColumnType.Int_Index ),
                            TableColumn.Create( "SectionIndex", ColumnType.Int_Index ),
                            TableColumn.Create( "ConcreteMaterialIndex", ColumnType.Int_Index ),
                            TableColumn.Create( "SteelMaterialIndex", ColumnType.Int_Index ),
                            TableColumn.Create( "CrackingCoefficientIndex", ColumnType.Int_Index ),
                            TableColumn.Create( "DesignCriteriaIndex", ColumnType.Int_Index ),
                        }
                    },
                    { TableCode.LoadCombinations,
                        new[] {
                            TableColumn.Create( "LoadLevel", ColumnType.Int_U8 ),
                        }
                    },
                    { TableCode.LoadCombinationFactors,
                        new[] {
                            TableColumn.Create( "LoadCombinationIndex", ColumnType.Int_Index ),
                            TableColumn.Create( "LoadCase", ColumnType.Int_U8 ),
                            TableColumn.Create( "Factor", ColumnType.Float_Double ),
                        }
                    },
                    { TableCode.spWallDesignOptions,
                        new[] {
                            TableColumn.Create( "DesignCode", ColumnType.Int_U8 ),
                            TableColumn.Create( "WallShearDesign", ColumnType.Int_U8 ),
                            TableColumn.Create( "SecondOrder", ColumnType.Bool ),
                        }
                    },
                    { TableCode.spWallAnalysisOptions,
                        new[] {
                            TableColumn.Create( "SelfWeight", ColumnType.Bool ),
                            TableColumn.Create( "DesignOnly", ColumnType.Bool ),
                        }
                    },
                    { TableCode.spWallEnvironmentOptions,
                        new[] {
                            TableColumn.Create( "MetricUnitForUI", ColumnType.Bool ),
                        }
                    },
                    { TableCode.spWallStiffenerSections,
                        new[] {
                            TableColumn.Create( "sectionType", ColumnType.Int_U8 ),
                            TableColumn.Create( "Projection", ColumnType.Int_U8 ),
                            TableColumn.Create( "WebWidth", ColumnType.Float_Double ),
                            TableColumn.Create( "WebHeight", ColumnType.Float_Double ),
                            TableColumn.Create( "LeftFlangeWidth", ColumnType.Float_Double ),
                            TableColumn.Create( "RightFlangeWidth", ColumnType.Float_Double ),
                            TableColumn.Create( "LeftFlangeThickness", ColumnType.Float_Double ),
                            TableColumn.Create( "RightFlangeThickness", ColumnType.Float_Double ),
                        }
                    },

                    { TableCode.spWallStiffenerCrackingCoefficients,
                        new[] {
                            TableColumn.Create( "AreaCoefficient", ColumnType.Float_Double ),
                            TableColumn.Create( "YInertiaCoefficient", ColumnType.Float_Double ),
                            TableColumn.Create( "ZInertiaCoefficient", ColumnType.Float_Double ),
                            TableColumn.Create( "TorsionCoefficient", ColumnType.Float_Double ),
                        }
                    },

                    { TableCode.spWallStiffenerDesignCriteria,
                        new[] {
                            TableColumn.Create( "ReinforcementArrangement", ColumnType.Int_U8 ),
                            TableColumn.Create( "LongitudinalTopBottomCover", ColumnType.Float_Double ),
                            TableColumn.Create( "LongitudinalLeftRightCover", ColumnType.Float_Double ),
                            TableColumn.Create( "TransverseTopBottomCover", ColumnType.Float_Double ),
                            TableColumn.Create( "TransverseLeftRightCover", ColumnType.Float_Double ),
                            TableColumn.Create( "MaxRatioOfReinforcement", ColumnType.Float_Double ),
                            TableColumn.Create( "MinRatioOfReinforcement", ColumnType.Float_Double ),
                        }
                    },
                    { TableCode.spWallRows,
                        new[] {
                            TableColumn.Create( "Row", ColumnType.Float_Double ),
                        }
                    }
                };

        /// <summary>
        /// Returns the stored array itself, not a copy, so the reader and every TableStorage for a
        /// code share one instance. Its elements are structs with private setters, but the array
        /// slots can still be replaced, which would change the schema for all of them. A code
        /// missing from the dictionary throws KeyNotFoundException.
        /// </summary>
        internal static TableColumn[] GetColumns( TableCode tableCode )
        {
            return TableSchemas.columnsByTable[tableCode];
        }
    }
}
