/*
 * Writes a table for a single load combination that lists the internal forces at both ends of each
 * stiffener element, in local coordinates. Each element that passes IsInStiffenerRange gets two
 * rows: start forces with the start joint id, then end forces with the end joint id. The joint ids
 * are looked up through the analytical model's stiffener element. The force records are filtered
 * by the combination index given at construction, and their cache order is kept.
 */
using Aspose.Words;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using MeldaZa.CoreAssets.AppManager.Wall.Reporting.Documents;
using MeldaZa.CoreAssets.AppManager.Wall.Reporting.Model;
using MeldaZa.CoreAssets.Infrastructure.Extensions;
using MeldaZa.CoreAssets.Localizer;
using MeldaZa.CoreAssets.Units;
using MeldaZa.CoreAssets.Units.Formatters;
using Pagination;
using ReportFramework;
using MeldaZa.Kernel.CoreAssets.Engine.Wall.DataClasses.Results;
using Conversions;

namespace WallForceTables {
    internal sealed class StiffenerForcesTable : WallTableBase {
        /// <summary>
        /// This is the load combination whose stiffener forces are listed. It is compared against
        /// each record's CombinationIndex.
        /// </summary>
        private readonly int combinationIndex;

        public StiffenerForcesTable(WallReportingModel model, int combinationIndex) : base(model) {
            this.combinationIndex = combinationIndex;
        }

        public override void WriteTable(DocumentBuilder2 builder) {
            ColumnWidths widths = new ColumnWidths(new double[8] { 2.5, (double)3, (double)3, (double)3, (double)3, (double)3, (double)3, (double)3 });
            // The first argument is 2, matching the heading row and the units row written by
            // WriteHeader.
            using (TableWriter table = builder.StartTable(2, widths.ToArray())) {
                this.WriteHeader(table);
                this.WriteRows(table);
                TableLayout.SetWidthPercent(table, 100f);
            }
        }

        public override IEnumerable<string> GetAffectedItems() {
            return new List<string>() { Strings.StringLocalCordinates };
        }

        private void WriteHeader(TableWriter table) {
            string forceSymbol = UnitsMetadata.ForcesForceSymbol.Symbol;
            string momentSymbol = UnitsMetadata.ForcesMomentSymbol.Symbol;
            // Every column is right-aligned, including the element and node identifiers.
            table.SetColumnsAlignment(ParagraphAlignment.Right);
            // Nx, Vy and Vz are forces and Tx, My and Mz are moments. The units row below follows
            // the same split.
            table.AddCells(new string[8] { Strings.StringElement, Strings.StringNode, Strings.StringNx, Strings.StringVy, Strings.StringVz, Strings.StringTx, Strings.StringMy, Strings.StringMz });
            table.AddCells(new string[8] { string.Empty, string.Empty, forceSymbol, forceSymbol, forceSymbol, momentSymbol, momentSymbol, momentSymbol });
        }

        private void WriteRows(TableWriter table) {
            IUnitValueFormatter forceFormatter = UnitsMetadata.ForcesForceFormatter;
            IUnitValueFormatter momentFormatter = UnitsMetadata.ForcesMomentFormatter;
            // The filtered list keeps the cache order, which sets the order of elements in the
            // table.
            foreach (StiffenerInternalForces forces in Model.Results.EngineResultsCacheInUserUnits.StiffenerInternalForces.Where((Func<StiffenerInternalForces, bool>)((StiffenerInternalForces item) => item.CombinationIndex == this.combinationIndex)).ToList<StiffenerInternalForces>()) {
                // Elements for which IsInStiffenerRange returns false produce no rows.
                if (this.IsInStiffenerRange(table, forces.StiffenerElementId)) {
                    StiffenerNodeInternalForces startForces = forces.StartForces;
                    StiffenerNodeInternalForces endForces = forces.EndForces;
                    // The mesh element supplies the joint ids. The start forces are paired with
                    // StartJoint and the end forces with EndJoint.
                    MeldaZa.CoreAssets.AppManager.Wall.Geometry.Meshing.LinearMeshElement element = Model.Results.OriginalAnalyticalModel.GetStiffenerElement(forces.StiffenerElementId);
                    // The invariant culture keeps the joint ids independent of the user's locale.
                    string startJointId = element.StartJoint.JointId.ToString((IFormatProvider)CultureInfo.InvariantCulture);
                    string startNx = forceFormatter.CreateDisplayValue((double)startForces.Nx);
                    string startVy = forceFormatter.CreateDisplayValue((double)startForces.Vy);
                    string startVz = forceFormatter.CreateDisplayValue((double)startForces.Vz);
                    string startTx = momentFormatter.CreateDisplayValue((double)startForces.Tx);
                    // BMy and BMz fill the My and Mz columns.
                    string startMy = momentFormatter.CreateDisplayValue((double)startForces.BMy);
                    string startMz = momentFormatter.CreateDisplayValue((double)startForces.BMz);
                    string endJointId = element.EndJoint.JointId.ToString((IFormatProvider)CultureInfo.InvariantCulture);
                    string endNx = forceFormatter.CreateDisplayValue((double)endForces.Nx);
                    string endVy = forceFormatter.CreateDisplayValue((double)endForces.Vy);
                    string endVz = forceFormatter.CreateDisplayValue((double)endForces.Vz);
                    string endTx = momentFormatter.CreateDisplayValue((double)endForces.Tx);
                    string endMy = momentFormatter.CreateDisplayValue((double)endForces.BMy);
                    string endMz = momentFormatter.CreateDisplayValue((double)endForces.BMz);
                    // Only the start row carries the element id.
                    table.AddCells(new string[8] { forces.StiffenerElementId.ToString(), startJointId, startNx, startVy, startVz, startTx, startMy, startMz });
                    // The end row leaves the element cell blank, so the two rows read as one
                    // element.
                    table.AddCells(new string[8] { string.Empty, endJointId, endNx, endVy, endVz, endTx, endMy, endMz });
                }
            }
        }
    }
}
