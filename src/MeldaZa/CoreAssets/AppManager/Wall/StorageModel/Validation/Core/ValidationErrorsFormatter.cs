/*
 * Turns FluentValidation failures into one readable, localized text block for the user.
 * FormatFailures puts every failure through FormatFailure. FormatFailure reads the
 * ValidatedItemMetadata that the rules attached as CustomState and builds a header from it: the
 * item type name, the property name and an index or row. The two name lookups map enum values to
 * localized strings. They throw for any value they do not list, so a new ItemType or
 * ValidationErrorCode needs a case here before its failures can be shown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using App.WallModelValidation;
using FluentValidation.Results;
using MeldaZa.CoreAssets.Infrastructure.Extensions;
using MeldaZa.CoreAssets.Localizer;
using ValidationMetadata;

namespace MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Validation.Core
{
    public static class ValidationErrorsFormatter
    {
        /// <summary>
        /// Builds the text for one failure. The header shape depends on the error code and the item
        /// type: a fixed message, a load label with its case, a plate label, a row number, or no
        /// index at all.
        /// </summary>
        public static string FormatFailure(ValidationFailure validationFailure, ValidationContext2 analysis)
        {
            // WithItemMetadata and CreateError put this metadata into CustomState. A failure
            // raised without it has no item context, so its raw message is returned unchanged.
            ValidatedItemMetadata metadata = validationFailure.CustomState as ValidatedItemMetadata;
            if (metadata == null)
            {
                return validationFailure.ErrorMessage;
            }

            // Both lookups throw ArgumentOutOfRangeException for unmapped values, so a failure
            // carrying an unlisted type or code makes the whole formatting call throw.
            string type = ItemTypeDisplayName(metadata.ItemType);
            string property = PropertyDisplayName(metadata.Property, analysis);

            // The leading newline puts the message on its own line below the header. The message
            // is passed through JoinLines, CollapseWhitespace and AppendNewLine before that.
            string error = Environment.NewLine + validationFailure.ErrorMessage.JoinLines().CollapseWhitespace().AppendNewLine();

            // The " - " separator is added only when there is a property name, so a blank name
            // leaves the type directly followed by the index part or the colon.
            if (!string.IsNullOrWhiteSpace(property))
            {
                property = " - " + property;
            }

            string result;
            // This code skips every other part: type, property, index and the failure's own
            // message are all replaced by one fixed localized sentence.
            if (validationFailure.ErrorCode == "FyEsRelationError")
            {
                result = Strings.StringfyEsValueForAllReinforcementUsedInTheModelMustBeLessOrEqualTo0005.NormalizeSpaces();
            }
            else if (metadata.ItemType == ItemType.LinearAreaLoad 
                     || metadata.ItemType == ItemType.UniformAreaLoad 
                     || metadata.ItemType == ItemType.PointLoad
                     || metadata.ItemType == ItemType.LineLoad)  
            { 
                // Area loads are labelled P, point loads N and line loads S, followed by the item
                // index as stored, with no +1.
                string name = metadata.ItemType == ItemType.LinearAreaLoad || metadata.ItemType == ItemType.UniformAreaLoad
                    ? "P"
                    : metadata.ItemType == ItemType.PointLoad ? "N" : "S";

                // For a PointLoad with ItemIndex 3 and LoadCase 2 the result is "<point load
                // name><property> - N3, Case 2: " followed by the message on the next line.
                result = $"{type}{property} - {name}{metadata.ItemIndex}, Case {metadata.LoadCase}: {error}";
            }
            else if (metadata.ItemIndex != null && metadata.ItemType == ItemType.Plates)
            {
                result = $"{type}{property} - P{metadata.ItemIndex}: {error}";
            }
            else if (metadata.ItemIndex != null)
            {
                // The stored index is zero-based and shown one-based, so ItemIndex 0 prints as
                // "Row 1".
                result = $"{type}{property} - Row {metadata.ItemIndex + 1}: {error}";
            }
            else
            {
                // Reached when ItemIndex is null and the item is not one of the load types.
                result = $"{type}{property}: {error}";
            }

            return result;
        }

        /// <summary>
        /// Joins all failures into one string, each line starting with the prefix, with a blank
        /// line between failures. Failures with the FyEsRelationError code are reduced to the first
        /// one found, and it is moved to the front.
        /// </summary>
        public static string FormatFailures(IList<ValidationFailure> errors, ValidationContext2 analysis, string prefix = "")
        {
            StringBuilder builder = new StringBuilder();
            // These failures all print the same fixed sentence, so only one of them is kept,
            // placed first below.
            var rulesOnSeparateLines = errors.Where(x => x.ErrorCode == "FyEsRelationError").ToList();

            // Except builds a new list, so the caller's list is not changed by the removal or by
            // the Insert below.
            errors = errors.Except(rulesOnSeparateLines).ToList();

            if (rulesOnSeparateLines.Any())
            {
                errors.Insert(0, rulesOnSeparateLines.First());
            }

            foreach (ValidationFailure error in errors)
            {

                builder.AppendLine(prefix + FormatFailure(error, analysis));
                // The extra empty line separates failures. Each formatted failure already ends in
                // a newline from AppendNewLine, so the gap is at least one blank line.
                builder.AppendLine(); 
            }

            // Trim removes the separators after the last failure. It also strips leading
            // whitespace from the first line, including any whitespace at the start of the prefix.
            return builder.ToString().Trim();
        }

        /// <summary>
        /// Maps a ValidationErrorCode to the localized property name shown in the header. Several
        /// codes share one string. Unlisted codes throw ArgumentOutOfRangeException instead of
        /// falling back to a default.
        /// </summary>
        public static string PropertyDisplayName(ValidationErrorCode property, ValidationContext2 analysis)
        {
            switch (property)
            {
                case ValidationErrorCode.AllowMinimumBelowCode:
                    return Strings.StringAllowMinimumBelowCode;
                case ValidationErrorCode.AllowOneCurtainInThickWalls:
                    return Strings.StringAllowOneCurtainInThickWalls;
                case ValidationErrorCode.Area:
                    return Strings.StringArea;
                case ValidationErrorCode.BackCurtainHorBH:
                    return Strings.StringBackCurtainHorBH;
                case ValidationErrorCode.BackCurtainVertBV:
                    return Strings.StringBackCurtainVertBV;
                case ValidationErrorCode.Case:
                    return Strings.StringCase;
                // ServiceCoefficient and LoadCaseCoefficients (further down) both show the same
                // "coefficients" string.
                case ValidationErrorCode.ServiceCoefficient:
                    return Strings.StringCoefficients;
                case ValidationErrorCode.CompressiveStrength:
                    return Strings.StringCompressiveStrength;
                case ValidationErrorCode.Concrete:
                    return Strings.StringConcrete;
                case ValidationErrorCode.Curtains:
                    return Strings.StringCurtains;
                case ValidationErrorCode.CoverLongitudinalFrontBack:
                    return Strings.StringCoverLongitudinalFrontBack;
                case ValidationErrorCode.CoverLongitudinalLeftRight:
                    return Strings.StringCoverLongitudinalLeftRight;
                case ValidationErrorCode.CoverTransverseFrontBack:
                    return Strings.StringCoverTransverseFrontBack;
                case ValidationErrorCode.CoverTransverseLeftRight:
                    return Strings.StringCoverTransverseLeftRight;
                case ValidationErrorCode.CrackingCoefficient:
                    return Strings.StringCrackingCoefficient_CAMEL;
                case ValidationErrorCode.UnitWeight:
                    return Strings.StringUnitWeight;
                case ValidationErrorCode.DesignCriteria:
                    return Strings.StringDesignCriteria;
                // DispB, DispD, DisplayValue and Guid return fixed literals that are not
                // localized.
                case ValidationErrorCode.DispB:
                    return "B";
                case ValidationErrorCode.DispD:
                    return "D";
                case ValidationErrorCode.DisplayValue:
                    return "Display Value";
                case ValidationErrorCode.Dx:
                    return Strings.StringDx_PASCAL;
                case ValidationErrorCode.Dy:
                    return Strings.StringDy_PASCAL;
                case ValidationErrorCode.Dz:
                    return Strings.StringDz;
                case ValidationErrorCode.FlangeProjection:
                    return Strings.StringFlangeProjection;
                case ValidationErrorCode.FlangeTl:
                    return Strings.StringFlangeTl;
                case ValidationErrorCode.FlangeTr:
                    return Strings.StringFlangeTr;
                case ValidationErrorCode.FlangeWl:
                    return Strings.StringFlangeWl;
                case ValidationErrorCode.FlangeWr:
                    return Strings.StringFlangeWr;
                case ValidationErrorCode.FrontCurtainHorFH:
                    return Strings.StringFrontCurtainHorFH;
                case ValidationErrorCode.FrontCurtainVertFV:
                    return Strings.StringFrontCurtainVertFV;
                case ValidationErrorCode.Guid:
                    return "Guid";
                case ValidationErrorCode.InertiaIy:
                    return Strings.StringInertia_Iy_Parenthesis;
                case ValidationErrorCode.InertiaIz:
                    return Strings.StringInertia_Iz_Parenthesis;
                case ValidationErrorCode.IsPrecast:
                    return Strings.StringPrecast;
                case ValidationErrorCode.IsSelfWeightIncludedUnderCaseA:
                    return Strings.StringSelfWeightIsIncludedUnderCaseA;
                case ValidationErrorCode.Label:
                    return Strings.StringLabel;
                case ValidationErrorCode.Layout:
                    return Strings.StringLayout;
                case ValidationErrorCode.LoadCaseCoefficients:
                    return Strings.StringCoefficients;
                case ValidationErrorCode.LoadCaseType:
                    return Strings.StringLoadCaseType;
                case ValidationErrorCode.MaximumReinforcementRatio:
                    return Strings.StringMaximumReinforcementRatio;
                case ValidationErrorCode.MinimumReinforcementRatio:
                    return Strings.StringMinimumReinforcementRatio;
                case ValidationErrorCode.PoissonsRatio:
                    return Strings.StringPoissonsRatio;
                case ValidationErrorCode.Reinforcement:
                    return Strings.StringReinforcement;
                case ValidationErrorCode.RmaxHor:
                    return Strings.StringRmaxHor;
                case ValidationErrorCode.RmaxVer:
                    return Strings.StringRmaxVer;
                case ValidationErrorCode.RminHor:
                    return Strings.StringRminHor;
                case ValidationErrorCode.RminVer:
                    return Strings.StringRminVer;
                case ValidationErrorCode.Rx:
                    return Strings.StringRx;
                case ValidationErrorCode.Ry:
                    return Strings.StringRy;
                case ValidationErrorCode.Rz:
                    return Strings.StringRz;
                case ValidationErrorCode.SectionType:
                    return Strings.StringSectionType;
                case ValidationErrorCode.ServiceInPlane:
                    return Strings.StringServiceInPlane;
                case ValidationErrorCode.ServiceOutOfPlane:
                    return Strings.StringServiceOutOfPlane;
                case ValidationErrorCode.Thickness:
                    return Strings.StringThickness;
                case ValidationErrorCode.Torsion:
                    return Strings.StringTorsion;
                case ValidationErrorCode.UltimateInPlane:
                    return Strings.StringUltimateInPlane;
                case ValidationErrorCode.UltimateOutOfPlane:
                    return Strings.StringUltimateOutOfPlane;
                case ValidationErrorCode.YieldStrength:
                    return Strings.StringYieldStrength;
                case ValidationErrorCode.YoungsModulus:
                    return Strings.StringYoungsModulus;
                case ValidationErrorCode.Wx:
                    return Strings.StringWx;
                case ValidationErrorCode.Wy:
                    return Strings.StringWy;
                case ValidationErrorCode.Wz:
                    return Strings.StringWz;

                // All five eccentricity codes collapse to one name, so their failures can only be
                // told apart by the message text.
                case ValidationErrorCode.EccentricityEz:
                case ValidationErrorCode.EccentricityLeftEz1:
                case ValidationErrorCode.EccentricityRightEz2:
                case ValidationErrorCode.EccentricityEzSupports:
                case ValidationErrorCode.EccentricityEzSupportsLeft:
                    return Strings.StringEccentricityEz;
                // An area load, stiffener or node naming a definition the model does not hold.
                case ValidationErrorCode.LoadCaseNotDefined:
                    return Strings.StringLoadCase;
                case ValidationErrorCode.StiffenerNotDefined:
                    return Strings.StringStiffener;
                case ValidationErrorCode.SupportNotDefined:
                    return Strings.StringSupport;
                case ValidationErrorCode.SpringNotDefined:
                    return Strings.StringSpring;
                // Each restraint code maps to its own short component string.
                case ValidationErrorCode.NodeRestraintsEz:
                    return Strings.StringEz;
                case ValidationErrorCode.NodeRestraintsPx:
                    return Strings.StringPx;
                case ValidationErrorCode.NodeRestraintsPy:
                    return Strings.StringPy;
                case ValidationErrorCode.NodeRestraintsPz:
                    return Strings.StringPz;
                case ValidationErrorCode.NodeRestraintsMx:
                    return Strings.StringMx;
                case ValidationErrorCode.NodeRestraintsMy:
                    return Strings.StringMy;
                case ValidationErrorCode.NodeRestraintsMz:
                    return Strings.StringMz;

                case ValidationErrorCode.Polygons:
                    return Strings.StringPolygons;
                case ValidationErrorCode.PolygonLayerGeometry:
                    return Strings.StringGeometry;
                case ValidationErrorCode.Plate:
                    return Strings.StringPlate;
                case ValidationErrorCode.PolygonLayerValues:
                    return Strings.StringValues;

                case ValidationErrorCode.AnalysisPlateCircleSegments:
                    return Strings.StringCircleSegments;
                case ValidationErrorCode.AnalysisPlateMaxAllowedAspectRatio:
                    return Strings.StringMaxAllowedAspectRatio;
                case ValidationErrorCode.AnalysisPlateMaxAllowedMeshSize:
                    return Strings.StringMaxAllowedMeshSize;

                case ValidationErrorCode.AnalysisPlateUserDefinedAllowedDeflection:
                    return Strings.StringUserDefinedAllowedDeflection_CAMEL;

                // Elevation is shown with the bottom-Y string and ElevationTop with the top-Y
                // string.
                case ValidationErrorCode.Elevation:
                    return Strings.StringBottomY;
                case ValidationErrorCode.ElevationTop:
                    return Strings.StringTopY;
                // Unlisted codes throw here, which also makes FormatFailure throw for them.
                default:
                    throw new ArgumentOutOfRangeException(nameof(property), property, null);
            }
        }

        /// <summary>
        /// Maps an ItemType to the localized name that starts each failure header. Some types share
        /// a string. Unlisted types throw.
        /// </summary>
        private static string ItemTypeDisplayName(ItemType itemType)
        {
            switch (itemType)
            {
                case ItemType.Concrete:
                    return Strings.StringConcrete;
                case ItemType.Reinforcement:
                    return Strings.StringReinforcement;

                // Plate and Plates, and Stiffener and Stiffeners, print the same plural name.
                case ItemType.Plate:
                    return Strings.StringPlates;
                case ItemType.PlateDesignCriteria:
                    return Strings.StringPlateDesignCriteria;
                case ItemType.PlateCrackingCoefficient:
                    return Strings.StringPlateCrackingCoefficients_CAMEL;

                case ItemType.Stiffener:
                    return Strings.StringStiffeners;
                case ItemType.StiffenerDesignCriteria:
                    return Strings.StringStiffenerDesignCriteria;
                case ItemType.StiffenerCrackingCoefficient:
                    return Strings.StringStiffenerCrackingCoefficients_CAMEL;

                case ItemType.Spring:
                    return Strings.StringSprings;
                case ItemType.Supports:
                    return Strings.StringSupports;

                case ItemType.LoadCase:
                    return Strings.StringLoadCases;
                case ItemType.ServiceLoadCombo:
                    return Strings.StringServiceLoadCombinations;
                case ItemType.UltimateLoadCombo:
                    return Strings.StringUltimateLoadCombinations;

                case ItemType.LineLoad:
                    return Strings.StringLineLoad;
                case ItemType.PointLoad:
                    return Strings.StringPointLoad;
                case ItemType.UniformAreaLoad:
                    return Strings.StringUniformAreaLoad;
                case ItemType.LinearAreaLoad:
                    return Strings.StringLinearAreaLoad;
                case ItemType.Stiffeners:
                    return Strings.StringStiffeners;
                case ItemType.Plates:
                    return Strings.StringPlates;
                case ItemType.Nodes:
                    return Strings.StringNodes;
                case ItemType.Mesh:
                    return Strings.StringMesh;
                // Reached for any ItemType not listed above. FormatFailure lets the exception
                // escape.
                default:
                    throw new ArgumentOutOfRangeException(nameof(itemType), itemType, null);
            }
        }
    }
}
