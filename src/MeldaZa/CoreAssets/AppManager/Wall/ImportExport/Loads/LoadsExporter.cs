/*
 * Builds the text of a load input file from a wall model in three sections written in a fixed
 * order: LOADCASES, POINTS, then LOADS. Export picks out the nodes that carry point loads and
 * passes that same list to the POINTS and LOADS writers. Both writers number nodes by their
 * 1-based position in that list, so a LOADS row refers to the POINTS row with the same number. All
 * values go to the shared command builder, and its collected text is returned.
 */
using Helpers;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Definitions;
using MeldaZa.CoreAssets.Infrastructure.Extensions;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace MeldaZa.CoreAssets.AppManager.Wall.ImportExport.Loads
{
    /// <summary>
    /// Exports the load cases, loaded nodes and point loads of a <see cref="WallStorageModel"/> 
    /// into the sections of a load input file.
    /// </summary>
    public sealed class LoadsExporter : MeldaZa.CoreAssets.AppManager.Wall.ImportExport.Common.ExporterBase
    {
        /// <summary>
        /// Generates the contents of a load input file from the given Model.
        /// </summary>
        /// <param name="writer">Builder to which data should be written.</param>
        /// <param name="wall">The wall whose properties should be exported.</param>
        public string Export(MeldaZa.CoreAssets.AppManager.Wall.ImportExport.Common.CommandBuilderBase writer, WallStorageModel wall)
        {
            // Nodes without point loads are left out of POINTS and LOADS, so joint numbers count
            // only loaded nodes: with five nodes of which the 2nd and 4th are loaded, those become
            // joints 1 and 2.
            List<Node> nodes = wall.Nodes.Where(a => a.Assignments.PointLoads.Any()).ToList();

            // Order matters because the builder accumulates text; swapping these calls would
            // reorder the file's sections.
            this.WriteLoadCases(writer, wall.LoadCaseDefinitions);
            this.WriteNodes(writer, wall, nodes);
            this.WritePointLoads(writer, wall, nodes, wall.LoadCaseDefinitions);

            return writer.GetText();
        }

        private void WriteLoadCases(MeldaZa.CoreAssets.AppManager.Wall.ImportExport.Common.CommandBuilderBase writer, IList<LoadCaseDefinition> lcDefs)
        {
            writer.WriteLine("LOADCASES");

            // Only the first definition decides the self-weight flag for the whole file; with no
            // definitions the flag is written as 0.
            bool isWeightIncluded = lcDefs.Any() ?
                lcDefs[0].IsSelfWeightIncluded : false;
            writer.Append(isWeightIncluded ? 1 : 0);
            writer.NewLine();

            foreach (var l in lcDefs)
            {                
                writer.Append(l.LoadCaseType.ToString());
                writer.Append(l.Label);
                writer.NewLine();
            }
        }

        private void WriteNodes(MeldaZa.CoreAssets.AppManager.Wall.ImportExport.Common.CommandBuilderBase writer, WallStorageModel wall, List<Node> nodes)
        {
            writer.WriteLine("POINTS");

            var xyFormat = wall.Units.DimensionStructurePrecision.FormatAsFixed();
            foreach (Node node in nodes)
            {
                // The joint number is the node's 1-based position in the filtered list, the same
                // numbering WritePointLoads derives from its loop index.
                var jnt = (nodes.IndexOf(node) + 1);
                writer.Append(jnt);
                writer.Append(node.Location.X.ToString(xyFormat, CultureInfo.InvariantCulture));
                writer.Append(node.Location.Y.ToString(xyFormat, CultureInfo.InvariantCulture));

                writer.NewLine();
            }
        }

        private void WritePointLoads(MeldaZa.CoreAssets.AppManager.Wall.ImportExport.Common.CommandBuilderBase writer, WallStorageModel wall, List<Node> nodes, IList<LoadCaseDefinition> lcDefs)
        {
            writer.WriteLine("LOADS");

            // no loads are written if there are no load cases
            var lastLc = lcDefs
                .OrderBy(lc => lc.Case)
                .Select(lc => lc.Case)
                .LastOrDefault();
            // The LOADS header has already been written at this point, so an empty definition list
            // still produces an empty LOADS section.
            if (lastLc is null)
                return;
            // Only the first character of the highest-sorting case name bounds the letter loop
            // below.
            char? end = lastLc.FirstOrDefault();

            // Keys are trimmed and upper-cased. Blank cases are dropped, and ToDictionary throws
            // if two definitions normalise to the same key.
            var lcMap = lcDefs
                 .Where(x => !string.IsNullOrWhiteSpace(x.Case))
                 .ToDictionary(x => x.Case.Trim().ToUpperInvariant());


            var forcesForceFormat = wall.Units.ForcesForcePrecision.FormatAsFixed();
            var forcesMomentFormat = wall.Units.ForcesMomentPrecision.FormatAsFixed();

            for (int i = 0; i < nodes.Count; i++)
            {
                Node node = nodes[i];

                var jointNumber = (i + 1);

                // Letters run from 'A' up to the bound. With cases A, B and D the loop visits A,
                // B, C and D, and C is skipped because it has no entry in the map. Only
                // single-letter case keys can ever match.
                for (char lcType = 'A'; lcType <= end; lcType++)
                {
                    var loadCase = lcMap.GetValue(lcType.ToString());
                    if (loadCase is null)
                        continue;

                    // Each node gets one row per defined case even when it has no load in that
                    // case; the first load whose trimmed case matches, ignoring letter case, is
                    // used, and otherwise every component is written as 0.
                    var load = node.Assignments.PointLoads.FirstOrDefault(a => string.Equals(a.LoadCase?.Trim(), lcType.ToString(), System.StringComparison.OrdinalIgnoreCase));
                    writer.Append(jointNumber);
                    writer.Append(loadCase?.Label);
                    writer.Append((load?.Px ?? 0).ToString(forcesForceFormat, CultureInfo.InvariantCulture));
                    writer.Append((load?.Py ?? 0).ToString(forcesForceFormat, CultureInfo.InvariantCulture));
                    writer.Append((load?.Pz ?? 0).ToString(forcesForceFormat, CultureInfo.InvariantCulture));
                    // Ez is written with the force precision, while Mx, My and Mz below use the
                    // moment precision.
                    writer.Append((load?.Ez ?? 0).ToString(forcesForceFormat, CultureInfo.InvariantCulture));

                    writer.Append((load?.Mx ?? 0).ToString(forcesMomentFormat, CultureInfo.InvariantCulture));
                    writer.Append((load?.My ?? 0).ToString(forcesMomentFormat, CultureInfo.InvariantCulture));
                    writer.Append((load?.Mz ?? 0).ToString(forcesMomentFormat, CultureInfo.InvariantCulture));

                    writer.NewLine();
                }
            }
        }
    }
}
