/*
 * Estimates how long a wall report will be, as an item total and as a page count, from the content
 * options the user has checked and the sizes of the wall's input model and solver results. Each
 * checked section adds a table whose row count comes from the storage model, the reporter's node
 * and element ranges, or the engine results. Every table goes through
 * ProcessCountAndGetTotalAddedLines, which adds to a running line total and also advances a
 * simulated page cursor held in two fields. Both public methods reset that cursor first, then walk
 * the sections in a fixed order. CountPages turns the simulated pages into a page count for the
 * chosen file format.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MeshLoading;
using MeldaZa.CoreAssets.AppManager.Wall.Geometry.Meshing;
using MeldaZa.CoreAssets.AppManager.Wall.Reporting.Model;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities;
using MeldaZa.CoreAssets.GUI.Reporter.Core.Data;
using MeldaZa.CoreAssets.Infrastructure.Extensions;

namespace MeldaZa.CoreAssets.AppManager.Wall.Reporting
{
    /// <summary>
    /// Holds mutable page-simulation state, so the result of each public call depends on the
    /// section order in DoWordLinesCount and on the reset at the start of that call.
    /// </summary>
    public sealed class WallModelMetrics
    {
        /// <summary>
        /// Lines a new page is taken to use before any table rows. It is also the fixed height
        /// counted for the mesh picture (twice this value).
        /// </summary>
        private const int ReportPageLinesCount = 5;

        private readonly WallReportingModel model;
        private readonly WallDocumentContentOptions options;
        private readonly int pageSize;
        private readonly bool splitLongTables;
        private readonly WallStorageModel storageModel;
        private readonly WallSolverState engineResults;
        /// <summary>
        /// False when model.Results or its EngineResults is null. Every section that reads
        /// engineResults checks this flag first.
        /// </summary>
        private readonly bool analysisResultsDefined;
        private readonly IntRange nodesRange;
        private readonly IntRange plateElementsRange;
        private readonly IntRange stiffenerElementsRange;
        /// <summary>
        /// Number of pages the simulation has filled so far, despite the name; it grows by one each
        /// time currentPageLine wraps to zero.
        /// </summary>
        private int pageLinesCount;
        /// <summary>
        /// Line position inside the page being filled, always reduced modulo pageSize.
        /// </summary>
        private int currentPageLine;

        public WallModelMetrics(WallReportingModel model, WallDocumentContentOptions options, int pageSize, bool splitLongTables)
        {
            this.model = model;
            this.options = options;
            this.pageSize = pageSize;
            this.splitLongTables = splitLongTables;
            this.storageModel = model.Input;
            this.engineResults = model.Results;
            // The null-conditional only covers a missing Results; model itself must not be null,
            // because its Input, Results and ReporterLimits are read here.
            this.analysisResultsDefined = engineResults?.EngineResults != null;
            this.nodesRange = new IntRange(model.ReporterLimits.NodesFrom, model.ReporterLimits.NodesTo);
            this.plateElementsRange = new IntRange(model.ReporterLimits.PlateElementsFrom, model.ReporterLimits.PlateElementsTo);
            this.stiffenerElementsRange = new IntRange(model.ReporterLimits.StiffenerElementsFrom, model.ReporterLimits.StiffenerElementsTo);
        }

        /// <summary>
        /// Returns the summed table sizes. It passes false, so the table-of-contents lines are left
        /// out.
        /// </summary>
        public int CountItems()
        {
            ResetValues();
            return DoWordLinesCount(false);
        }

        /// <summary>
        /// Runs the full count, including contents lines, only to drive the page simulation; the
        /// returned line total is discarded.
        /// </summary>
        public int CountPages(ReportFileFormat reportFormat)
        {
            ResetValues();
            DoWordLinesCount(true);
            switch (reportFormat)
            {
                case ReportFileFormat.Word:
                case ReportFileFormat.Pdf:
                    // A partly filled last page still counts as a page.
                    if(currentPageLine > 0) pageLinesCount++;

                    // One more page on top of the filled and partial pages, before scaling.
                    pageLinesCount++;
                    // Scales the page count by 1.2, adds one page per checked screenshot and
                    // rounds up. For example, 4 full pages plus a partial one gives 5, then 6; 6 ×
                    // 1.2 + 2 screenshots = 9.2, which rounds up to 10, and a checked cover makes
                    // it 11.
                    var returnValue = (int)Math.Ceiling(pageLinesCount * 1.2 +
                                                        options.Screenshoots.Children.Count(o => o.IsChecked));
                    if(options.Cover.IsChecked) returnValue++;
                    return returnValue;
                case ReportFileFormat.Text:
                    // Plain text gets no 1.2 scaling and no screenshot pages: only the partial
                    // page, one extra page and an optional cover.
                    if(currentPageLine > 0) pageLinesCount++;

                    returnValue = pageLinesCount + 1;
                    if(options.Cover.IsChecked) returnValue++;
                    return returnValue;
                case ReportFileFormat.Excel:
                case ReportFileFormat.Csv:
                    // Spreadsheet formats have no page concept here, so asking for their page
                    // count throws.
                    throw new NotSupportedException($"Format {reportFormat} not supported".Localize());
                default:
                    throw new ArgumentOutOfRangeException(nameof(reportFormat), reportFormat, null);
            }
        }

        /// <summary>
        /// Both simulation fields must start at zero, or a second call would carry on from the
        /// previous call's last page position.
        /// </summary>
        private void ResetValues()
        {
            pageLinesCount = 0;
            currentPageLine = 0;
        }

        /// <summary>
        /// Returns the lines the table adds to the running total and, as a side effect, moves the
        /// page cursor. The cursor moves by the row count plus the title line, the blank line and
        /// one more from the loop bound; headerLines is not included in that movement. Example with
        /// pageSize 50, cursor 0, count 10, headerLines 3: it returns 14 and leaves the cursor at
        /// 13 with no new page.
        /// </summary>
        private int ProcessCountAndGetTotalAddedLines(int count, int headerLines, int extraLinesPerRow = 0)
        {
            // The returned total counts extraLinesPerRow once, not once per row, and adds one line
            // for the title.
            var totalAddedLines = count + headerLines + extraLinesPerRow + 1;
            // When extra lines are given, the simulated height also gets one separator line on top
            // of them.
            count += extraLinesPerRow > 0 ? extraLinesPerRow + 1 : 0;

            count++;    // the title it has some height

            count++;    // plus one empty line after plot

            // Post-decrement with >= 0 runs the body one more time than the adjusted count: a
            // value of 12 gives 13 steps.
            while(count-- >= 0)
            {
                // pageSize must not be zero, or the modulo throws DivideByZeroException.
                currentPageLine = (currentPageLine + 1) % pageSize;
                // A wrap to zero means a page was filled. The next page then starts past the fixed
                // top lines and, when tables are split, past a repeated table header.
                if(currentPageLine == 0)
                {
                    pageLinesCount++;
                    if(splitLongTables) currentPageLine += headerLines;
                    currentPageLine += ReportPageLinesCount;
                }
            }

            return totalAddedLines;
        }

        /// <summary>
        /// Sections are walked in report order: definitions, assignments, analytical, envelope
        /// results, then per-service results. Changing this order changes where page breaks fall,
        /// though not the returned total.
        /// </summary>
        private int DoWordLinesCount(bool doItAnyway)
        {
            var totalLines = 0;
            // Adds one contents line per checked option, whatever its section. These lines go only
            // into the total and do not move the page cursor.
            if(doItAnyway && options.Contents.IsChecked)
                totalLines += options.GetOptions().Count(o => o.IsChecked);

            ProcessOptionsDefinitions(ref totalLines);
            ProcessOptionsAssignments(ref totalLines);
            ProcessOptionsAnalytical(ref totalLines);
            ProcessOptionsResultsEnvelope(ref totalLines);
            ProcessOptionsResultsPerService(ref totalLines);
            return totalLines;
        }

        /// <summary>
        /// Each checked child option adds its own full table. Children are typically per load case
        /// or combination, so a table appears once for each of them.
        /// </summary>
        private void ProcessOptionsResultsPerService(ref int totalLines)
        {
            // Every table below either needs engine results or, for the cross-sectional forces,
            // reads them directly.
            if(!analysisResultsDefined) return;

            AddLinesIfChecked(options.ResultsServiceNodalDisplacements.Children, ref totalLines,
                              nodesRange.Count, 3);
            AddLinesIfChecked(options.ResultsServiceReactions.Children, ref totalLines, nodesRange.Count,
                              3);
            // Sum-of-reactions tables have a fixed 8 rows, 3 header lines and 3 extra lines,
            // whatever the model size.
            AddLinesIfChecked(options.ResultsServiceSumOfReactions.Children, ref totalLines, 8,
                              3, 3);
            AddLinesIfChecked(options.ResultsServicePlateInternalForces.Children, ref totalLines,
                              plateElementsRange.Count, 3, 1);
            AddLinesIfChecked(options.ResultsServiceStiffenerInternalForces.Children, ref totalLines,
                              stiffenerElementsRange.Count, 3, 1);

            AddLinesIfChecked(options.ResultsUltimateNodalDisplacements.Children, ref totalLines,
                              nodesRange.Count, 3);
            AddLinesIfChecked(options.ResultsUltimateReactions.Children, ref totalLines, nodesRange.Count,
                              3);
            AddLinesIfChecked(options.ResultsUltimateSumOfReactions.Children, ref totalLines, 8,
                              3, 3);
            AddLinesIfChecked(options.ResultsUltimatePlateInternalForces.Children, ref totalLines,
                              plateElementsRange.Count, 3, 1);
            // Uses the engine's cross-sectional force count rather than a reporter range, with 4
            // header lines and a single table.
            if(options.ResultsUltimateWallCrossSectionalForces.IsChecked)
                totalLines += ProcessCountAndGetTotalAddedLines(engineResults.EngineResults.CrossSectionalForces.Count, 4);
            AddLinesIfChecked(options.ResultsUltimateStiffenerInternalForces.Children, ref totalLines,
                              stiffenerElementsRange.Count, 3, 1);
        }

        /// <summary>
        /// Envelope tables appear once each, not once per child option. The engine results read
        /// here rely on the guard below.
        /// </summary>
        private void ProcessOptionsResultsEnvelope(ref int totalLines)
        {
            if(!analysisResultsDefined) return;

            if(options.ResultsEnvelopeNodalDisplacements.IsChecked) totalLines += ProcessCountAndGetTotalAddedLines(nodesRange.Count, 4);
            // Plate flexure reinforcement counts two rows per plate element in range.
            if(options.ResultsEnvelopePlateFlexureReinforcement.IsChecked)
                totalLines += ProcessCountAndGetTotalAddedLines(plateElementsRange.Count * 2, 4);
            if(options.ResultsEnvelopeWallInPlaneShear.IsChecked) totalLines += ProcessCountAndGetTotalAddedLines(engineResults.EngineResults.WallConcreteInPlaneShearStrengthEnvelopes.Count, 3);
            if(options.ResultsEnvelopeWallOutOfPlaneShear.IsChecked)
                totalLines += ProcessCountAndGetTotalAddedLines(engineResults.EngineResults.WallConcreteOutOfPlaneShearStrengthEnvelopes.Count, 3);
            if(options.ResultsEnvelopeStiffenerFlexureReinforcement.IsChecked)
                totalLines += ProcessCountAndGetTotalAddedLines(stiffenerElementsRange.Count * 2, 3);
            if(options.ResultsEnvelopeStiffenerShearReinforcement.IsChecked)
                totalLines += ProcessCountAndGetTotalAddedLines(stiffenerElementsRange.Count * 2, 3);
            if(options.ResultsEnvelopeStiffenerTorsionReinforcement.IsChecked)
                totalLines += ProcessCountAndGetTotalAddedLines(stiffenerElementsRange.Count, 3);
            // The reinforcement summary is the only envelope table with extra lines: 5 of them,
            // plus a separator in the simulation.
            if(options.ResultsEnvelopeStiffenerReinforcementSummary.IsChecked)
                totalLines += ProcessCountAndGetTotalAddedLines(stiffenerElementsRange.Count, 3, 5);
        }

        /// <summary>
        /// The list parameter hides the options field inside this method. rowsToAdd is passed on as
        /// the header line count.
        /// </summary>
        private void AddLinesIfChecked(List<Option> options, ref int totalLines, int subItemsCount, int rowsToAdd, int extraLinesPerRow = 0)
        {
            foreach(var option in options)
                if(option.IsChecked)
                    totalLines += ProcessCountAndGetTotalAddedLines(subItemsCount, rowsToAdd, extraLinesPerRow);
        }

        /// <summary>
        /// Mesh, geometry and property tables are counted even without analysis results. The
        /// loaded-element tables need the original analytical model from the results.
        /// </summary>
        private void ProcessOptionsAnalytical(ref int totalLines)
        {
            // The mesh adds a fixed 10 lines to the total but does not advance the page
            // simulation.
            if(options.AnalyticalMesh.IsChecked) totalLines += ReportPageLinesCount * 2;
            if(options.AnalyticalGeometryPlateElements.IsChecked) totalLines += ProcessCountAndGetTotalAddedLines(plateElementsRange.Count, 3);
            if(options.AnalyticalGeometryStiffenerElements.IsChecked)
                totalLines += ProcessCountAndGetTotalAddedLines(stiffenerElementsRange.Count, 3);
            if(options.AnalyticalPropertiesPlateElements.IsChecked)
                totalLines += ProcessCountAndGetTotalAddedLines(plateElementsRange.Count, 3);
            if(options.AnalyticalPropertiesStiffenerElements.IsChecked)
                totalLines += ProcessCountAndGetTotalAddedLines(stiffenerElementsRange.Count, 3);

            // Only plate elements whose Id lies in the reporter range count, and each contributes
            // one row per uniform area load assigned to its shape.
            if(analysisResultsDefined && options.AnalyticalLoadedPlateUniformAreaLoads.IsChecked)
            {
                var original = engineResults.OriginalAnalyticalModel;
                // GetSortedElements is filtered by plate range here, while the stiffener load
                // count below filters StiffenerElements by the stiffener range.
                totalLines += ProcessCountAndGetTotalAddedLines(original.GetSortedElements().Where(a => plateElementsRange.Contains(a.Id))
                                                                        .Sum(a => a.ModelShape.Assignments
                                                                                   .UniformAreaLoadAssignments.Count), 3);
            }

            if(analysisResultsDefined && options.AnalyticalLoadedPlateLinearAreaLoads.IsChecked)
            {
                var original = engineResults.OriginalAnalyticalModel;
                totalLines += ProcessCountAndGetTotalAddedLines(original.GetSortedElements().Where(a => plateElementsRange.Contains(a.Id))
                                                                        .Sum(a => a.ModelShape.Assignments
                                                                                   .LinearAreaLoadAssignments.Count), 3);
            }

            if(analysisResultsDefined && options.AnalyticalLoadedStiffenerUnfiormLineLoads.IsChecked)
            {
                var original = engineResults.OriginalAnalyticalModel;
                totalLines += ProcessCountAndGetTotalAddedLines(original.StiffenerElements.Where(a => stiffenerElementsRange.Contains(a.Id))
                                                                        .Sum(a => a.LinearObject.Assignments
                                                                                   .UniformLineLoads.Count), 3);
            }
        }

        /// <summary>
        /// Assignment tables take their sizes from the whole storage model; the reporter ranges are
        /// not applied here.
        /// </summary>
        private void ProcessOptionsAssignments(ref int totalLines)
        {
            if(options.AssignmentsNodes.IsChecked) totalLines += ProcessCountAndGetTotalAddedLines(storageModel.Nodes.Count, 3);

            if(options.AssignmentsPlates.IsChecked) totalLines += ProcessCountAndGetTotalAddedLines(storageModel.Plates.Count, 3);

            if(options.AssignmentsStiffeners.IsChecked)
                totalLines += ProcessCountAndGetTotalAddedLines(storageModel.StiffenerDefinitions.Count, 3);

            // One row per point load across all nodes, not one per node.
            if(options.AssignmentsPointLoads.IsChecked)
                totalLines += ProcessCountAndGetTotalAddedLines(storageModel.Nodes.Sum(a => a.Assignments.PointLoads.Count), 3);

            if(options.AssignmentsUniformAreaLoads.IsChecked)
                totalLines += ProcessCountAndGetTotalAddedLines(storageModel.Plates.Sum(a => a.Assignments.UniformAreaLoadAssignments.Count), 3);
            if(options.AssignmentsLinearAreaLoads.IsChecked)
                totalLines += ProcessCountAndGetTotalAddedLines(storageModel.Plates.Sum(a => a.Assignments.LinearAreaLoadAssignments.Count), 3);
            if(options.AssignmentsUnfiormLineLoads.IsChecked)
                totalLines += ProcessCountAndGetTotalAddedLines(storageModel.LinearObjects.Sum(a => a.Assignments.UniformLineLoads.Count), 3);
        }

        /// <summary>
        /// Definition tables take their sizes from the storage model's definition lists. Each size
        /// is a plain list count, except the grid lines, which are split by orientation.
        /// </summary>
        private void ProcessOptionsDefinitions(ref int totalLines)
        {
            // Vertical and horizontal grid lines are two tables that together cover all grid
            // lines.
            if(options.DefinitionsGridVertical.IsChecked)
                totalLines += ProcessCountAndGetTotalAddedLines(storageModel.GridLines.Count(a => !a.IsHorizontal), 3);
            if(options.DefinitionsGridHorizontal.IsChecked)
                totalLines += ProcessCountAndGetTotalAddedLines(storageModel.GridLines.Count(a => a.IsHorizontal), 3);

            if(options.DefinitionsObjectsPlates.IsChecked)
                totalLines += ProcessCountAndGetTotalAddedLines(storageModel.Plates.Count, 3);
            if(options.DefinitionsObjectsStiffenerProperties.IsChecked)
                totalLines += ProcessCountAndGetTotalAddedLines(storageModel.StiffenerDefinitions.Count, 3);
            if(options.DefinitionsObjectsStiffenerGeometry.IsChecked)
                totalLines += ProcessCountAndGetTotalAddedLines(storageModel.StiffenerDefinitions.Count, 3);

            if(options.DefinitionPropertiesConcrete.IsChecked)
                totalLines += ProcessCountAndGetTotalAddedLines(storageModel.ConcreteDefinitions.Count, 3);
            if(options.DefinitionsPropertiesReinforcement.IsChecked)
                totalLines += ProcessCountAndGetTotalAddedLines(storageModel.ReinforcementDefinitions.Count, 3);
            if(options.DefinitionsPropertiesPlateCrackingCoefficients.IsChecked)
                totalLines += ProcessCountAndGetTotalAddedLines(storageModel.PlateCrackingCoefficientDefinitions.Count, 3);
            if(options.DefinitionsPropertiesPlateDesignCriteria.IsChecked)
                totalLines += ProcessCountAndGetTotalAddedLines(storageModel.PlateDesignCriteriaDefinitions.Count, 3);
            if(options.DefinitionsPropertiesStiffenerCrackingCoefficients.IsChecked)
                totalLines += ProcessCountAndGetTotalAddedLines(storageModel.StiffenerCrackingCoefficientDefinitions.Count, 3);
            if(options.DefinitionsPropertiesStiffenerDesignCriteria.IsChecked)
                totalLines += ProcessCountAndGetTotalAddedLines(storageModel.StiffenerDesignCriteriaDefinitions.Count, 3);

            if(options.DefinitionsRestraintsSupports.IsChecked)
                totalLines += ProcessCountAndGetTotalAddedLines(storageModel.SupportDefinitions.Count, 3);
            if(options.DefinitionsRestraintsSprings.IsChecked)
                totalLines += ProcessCountAndGetTotalAddedLines(storageModel.SpringDefinitions.Count, 4);

            if(options.DefinitionsLoadsCases.IsChecked)
                totalLines += ProcessCountAndGetTotalAddedLines(storageModel.LoadCaseDefinitions.Count, 2);
            if(options.DefinitionsLoadsCombinations.IsChecked)
            {
                var combinationsCount = storageModel.UltimateLoadCombinations.Count + storageModel.ServiceLoadCombinations.Count;
                // Integer division makes each combination take one row per nine load cases, with
                // at least one row. For example, 10 combinations with 20 cases give 10 × 2 = 20
                // rows, and with 5 cases they give 10 × 1 = 10.
                totalLines += ProcessCountAndGetTotalAddedLines(combinationsCount * Math.Max(1, storageModel.LoadCaseDefinitions.Count / 9), 3);
            }
        }
    }
}
