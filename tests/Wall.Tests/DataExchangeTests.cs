/*
 * Exercises the model's data-exchange paths in both directions and on bad input. Grid lines, point
 * loads and load combinations are written to and read back from keyword text files. A legacy
 * binary project is assembled byte by byte in memory and imported. A small DXF text is read both
 * through the section helper and through the file reader, and an SPTX text is read into attributed
 * contract classes and serialised back. Each test that needs a model starts from CreateModel's
 * default ACI 14 SI model and writes only under its own temporary folder, which Dispose removes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using App.UnitDisplay;
using BlockAttributes;
using DxfImport;
using GridFiles;
using LoadCombinationFiles;
using LoadsTransfer;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Assignments;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Definitions;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Others;
using MeldaZa.CoreAssets.DataExchange.SPTX.Serializer;
using MeldaZa.CoreAssets.DataExchange.SPTX.Serializer.Attributes;
using MeldaZa.CoreAssets.Infrastructure.Data;
using MeldaZa.CoreAssets.Units;
using SptxLoading;
using Xunit;

namespace Wall.Tests
{
    /// <summary>
    /// Grid lines, loads and load combinations as keyword text files (through the file services the
    /// import/export operations call), the legacy binary import, the DXF reader and the SPTX reader
    /// and serializer.
    /// </summary>
    public class DataExchangeTests : IDisposable
    {
        /// <summary>
        /// The Guid in "N" form makes the folder unique, and xUnit builds a new instance for each
        /// test, so no two tests share files.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "wall-exchange-" + Guid.NewGuid().ToString("N"));

        public DataExchangeTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            // The delete is recursive, so every file a test wrote goes with the folder; an
            // exception here is not caught and surfaces as a failure of the test.
            Directory.Delete(folder, true);
        }

        /// <summary>
        /// The default model already holds content such as grid lines and load combinations, so
        /// tests that compare exact contents clear those collections first.
        /// </summary>
        private static WallStorageModel CreateModel()
        {
            return WallModelFactory.CreateDefaultModel(DesignCode.ACI14, UnitSystem.SIMetric);
        }

        private string PathOf(string name) => Path.Combine(folder, name);

        [Fact]
        public void GridLines_ExportedThenImported_AreEqual()
        {
            var model = CreateModel();
            model.GridLines.Clear();
            model.GridLines.Add(new GridLine(0.0, 0.0, "A", false));
            model.GridLines.Add(new GridLine(3.5, 3.5, "B", false));
            model.GridLines.Add(new GridLine(0.0, 0.0, "1", true));
            // This label contains a space, while the file format separates the label from its
            // location with a space, so the round trip must keep such labels whole.
            model.GridLines.Add(new GridLine(2.4, 2.4, "Top edge", true));
            string file = PathOf("grid.txt");

            var exported = WallGridFiles.ExportToFile(model, file);
            var target = CreateModel();
            target.GridLines.Clear();
            // The target's grid is cleared first, so after the import it holds only what the file
            // gave it.
            var imported = WallGridFiles.ImportFromFile(target, file);

            Assert.True(exported.Success, exported.Error);
            Assert.StartsWith("GRID", File.ReadAllText(file));
            Assert.True(imported.Success, imported.Error);
            // Both sides are sorted by orientation, then location, so the comparison does not
            // depend on the order the file is written or read; the two lines at 0.0 differ in
            // orientation and so never tie.
            var expected = model.GridLines.Select(g => (g.Label, g.Location, g.IsHorizontal)).OrderBy(g => g.IsHorizontal).ThenBy(g => g.Location);
            var actual = target.GridLines.Select(g => (g.Label, g.Location, g.IsHorizontal)).OrderBy(g => g.IsHorizontal).ThenBy(g => g.Location);
            Assert.Equal(expected, actual);
        }

        [Fact]
        public void Exports_ToAMissingFolder_ReportFailure()
        {
            var model = CreateModel();
            // The "absent" folder is never created, so each of the three exporters must return a
            // failed result rather than throw.
            string file = Path.Combine(PathOf("absent"), "export.txt");

            Assert.False(WallGridFiles.ExportToFile(model, file).Success);
            Assert.False(LoadsTransferFacade.ExportLoads(model, file).Success);
            Assert.False(LoadCombinationFileService.Export(model, file).Success);
        }

        [Fact]
        public void GridImport_WindowsAndUnixLineEndings_BothRead()
        {
            // The same content is written once with CRLF and once with LF; the model is rebuilt
            // and the file overwritten on each pass.
            foreach (var newLine in new[] { "\r\n", "\n" })
            {
                var model = CreateModel();
                model.GridLines.Clear();
                string file = PathOf("grid-lines.txt");
                // GRID, then a count followed by that many "label location" lines, then a second
                // count and its line; the trailing empty string ends the last line with a line
                // break.
                File.WriteAllText(file, string.Join(newLine, "GRID", "2", "A 0.00", "B 3.50", "1", "1 2.40", ""));

                var result = WallGridFiles.ImportFromFile(model, file);

                Assert.True(result.Success, result.Error);
                // Ordinal order puts "1" before "A" and "B", since digit codes sort below letters.
                Assert.Equal(new[] { ("1", 2.4), ("A", 0.0), ("B", 3.5) }, model.GridLines.Select(g => (g.Label, g.Location)).OrderBy(g => g.Label, StringComparer.Ordinal));
            }
        }

        [Fact]
        public void GridImport_MalformedLocation_IsReportedAndKeepsTheGrid()
        {
            var model = CreateModel();
            model.GridLines.Clear();
            model.GridLines.Add(new GridLine(1.0, 1.0, "K", false));
            string file = PathOf("bad-grid.txt");
            // "B five" puts a word where a location is expected; the final group count is 0.
            File.WriteAllText(file, string.Join(Environment.NewLine, "GRID", "2", "A 0.00", "B five", "0"));

            var result = WallGridFiles.ImportFromFile(model, file);

            Assert.False(result.Success);
            Assert.False(string.IsNullOrWhiteSpace(result.Error));
            // The only line left is the one added before the import, so a failed import neither
            // clears the grid nor keeps the lines parsed before the error.
            Assert.Equal("K", Assert.Single(model.GridLines).Label);
        }

        [Fact]
        public void PointLoads_ExportedThenImported_AreEqual()
        {
            var model = CreateModel();
            // Moments are written with their own precision, finer here than the forces' 3 decimals.
            model.Units.ForcesMomentPrecision = 5;
            var node = new Node(new Point(1.5, 2.25)) { Id = 1 };
            node.Assignments.PointLoads.Add(new PointLoadAssignment { LoadCase = "A", Px = 10, Py = -2.5, Pz = 4.125, Mx = 1.5, Mz = 1.12345 });
            model.Nodes.Add(node);
            string file = PathOf("loads.txt");

            var exported = LoadsTransferFacade.ExportLoads(model, file);
            var target = CreateModel();
            // The target is a fresh default model, as the source was, so the imported load cases
            // should match its definitions and leave them unchanged.
            var imported = LoadsTransferFacade.ImportLoads(target, file);

            Assert.True(exported.Success, exported.Error);
            Assert.True(imported.Success, imported.Error);
            Assert.False(imported.LoadCaseDefinitionsChanged);
            // Only nodes that carry point loads are considered, so any other nodes the target has
            // do not affect the check.
            var importedNode = Assert.Single(target.Nodes.Where(n => n.Assignments.PointLoads.Any()));
            Assert.Equal(1.5, importedNode.Location.X, 6);
            Assert.Equal(2.25, importedNode.Location.Y, 6);
            var load = Assert.Single(importedNode.Assignments.PointLoads);
            Assert.Equal("A", load.LoadCase);
            Assert.Equal(10, load.Px, 6);
            Assert.Equal(-2.5, load.Py, 6);
            Assert.Equal(4.125, load.Pz, 6);
            Assert.Equal(1.5, load.Mx, 6);
            Assert.Equal(1.12345, load.Mz, 6);
        }

        [Fact]
        public void LoadsImport_MalformedLoadLine_IsReported()
        {
            var model = CreateModel();
            string file = PathOf("bad-loads.txt");
            File.WriteAllText(file, string.Join(Environment.NewLine,
                "LOADCASES", "0", "Dead DL", "", "POINTS", "1 0.500 0.500", "", "LOADS", "1 DL 1.000 0.000 x 0.000 0.000 0.000 0.000"));

            var result = LoadsTransferFacade.ImportLoads(model, file);

            Assert.False(result.Success);
            Assert.False(string.IsNullOrWhiteSpace(result.Error));
            // After the failure no node has a point load, so nothing from the file is applied.
            Assert.DoesNotContain(model.Nodes, n => n.Assignments.PointLoads.Any());
        }

        /// <summary>
        /// The merge the import offers for imported point loads (Model.Import TryMergePointLoads):
        /// a node near two nodes that are far apart adds its load to the first of them only.
        /// </summary>
        [Fact]
        public void PointLoadMerge_NodeNearTwoKeptNodes_IsCountedOnce()
        {
            var nodes = new List<Node>();
            // With a distance of 0.1: 0.0 and 0.15 are 0.15 apart, so both are kept; 0.09 lies
            // 0.09 from the first and 0.06 from the second, and its 100 is added only to the
            // first, giving 1 + 100 = 101, while the second keeps 10.
            foreach (var (x, px) in new[] { (0.0, 1.0), (0.15, 10.0), (0.09, 100.0) })
            {
                var node = new Node(new Point(x, 0.0));
                node.Assignments.PointLoads.Add(new PointLoadAssignment { LoadCase = "A", Px = px });
                nodes.Add(node);
            }

            var merged = new MeldaZa.CoreAssets.AppManager.Wall.ImportExport.Loads.PointLoadMerger(0.1).MergeCoincidentNodes(nodes);

            Assert.Equal(new[] { 101.0, 10.0 }, merged.Select(n => Assert.Single(n.Assignments.PointLoads).Px));
        }

        [Fact]
        public void LoadCombinations_ExportedThenImported_AreEqual()
        {
            var model = CreateModel();
            // S2 is added next to the default combinations, so the export carries both kinds.
            model.ServiceLoadCombinations.Add(new LoadCombinationDefinition("S2", new List<LoadCaseCoefficient> { new LoadCaseCoefficient("A", 0.75) }));
            string file = PathOf("combinations.txt");

            var exported = LoadCombinationFileService.Export(model, file);
            var target = CreateModel();
            // Both lists are cleared so the imported lists can be compared with the source's as
            // whole sequences.
            target.ServiceLoadCombinations.Clear();
            target.UltimateLoadCombinations.Clear();
            var imported = LoadCombinationFileService.Import(target, file);

            Assert.True(exported.Success, exported.Error);
            Assert.True(imported.Success, imported.Error);
            Assert.Equal(Describe(model.ServiceLoadCombinations), Describe(target.ServiceLoadCombinations));
            Assert.Equal(Describe(model.UltimateLoadCombinations), Describe(target.UltimateLoadCombinations));
        }

        [Fact]
        public void LoadCombinationsImport_MissingCoefficient_IsReported()
        {
            var model = CreateModel();
            string file = PathOf("bad-combinations.txt");
            // After the failure the service combinations still hold one entry, S1, so the bad file
            // changed nothing.
            File.WriteAllText(file, string.Join(Environment.NewLine, "COMBINATIONS", "0", "1", "S1", "1", "U1 1.400"));

            var result = LoadCombinationFileService.Import(model, file);

            Assert.False(result.Success);
            Assert.False(string.IsNullOrWhiteSpace(result.Error));
            Assert.Equal("S1", Assert.Single(model.ServiceLoadCombinations).Label);
        }

        private static IEnumerable<string> Describe(IEnumerable<LoadCombinationDefinition> combinations)
        {
            // Each combination becomes one string, for example "S2:A=0.750"; the F3 format
            // compares coefficients to three decimals.
            return combinations.Select(c => c.Label + ":" + string.Join(",", c.LoadCaseCoefficients.Select(k => k.LoadCase + "=" + k.Coefficient.ToString("F3"))));
        }

        [Fact]
        public void LegacyProject_WrittenFromTheRecordLayout_Imports()
        {
            // The project exists only as bytes in memory, so no file is needed.
            byte[] archive = WriteLegacyProject();

            var provider = new MeldaZa.CoreAssets.AppManager.Wall.Storage.Legacy.LegacyStorageProvider(
                new Runtime.Utilities.TokenCancellationSignal(System.Threading.CancellationToken.None));
            // With merging and validation off, the asserts see the records as the provider read
            // them.
            var result = provider.Import(new MemoryStream(archive), new CadDocument.ImportOptions { MergeSimilarElements = false, EnableValidation = false });

            var model = result.Model;
            Assert.Equal(UnitSystem.SIMetric, model.ModelInfo.UnitSystem);
            // The design code comes from the flags word written with the value 2 in its third and
            // fourth bits (see the layout below).
            Assert.Equal(DesignCode.ACI05, model.ModelInfo.DesignCode);
            Assert.Equal("Legacy wall", model.ModelInfo.Project);
            // Six labels give six cases A to F; only the first is named, "Dead", and its
            // self-weight flag comes from the second bit of the flags word.
            Assert.Equal(new[] { "A", "B", "C", "D", "E", "F" }, model.LoadCaseDefinitions.Select(d => d.Case));
            Assert.Equal("Dead", model.LoadCaseDefinitions[0].Label);
            Assert.True(model.LoadCaseDefinitions[0].IsSelfWeightIncluded);
            var plate = Assert.Single(model.Plates);
            Assert.Equal(3.0, plate.RectWidth.Value, 5);
            Assert.Equal(2.4, plate.RectHeight.Value, 5);
            var definition = Assert.Single(model.PlateDefinitions, d => d.Label == plate.Assignments.PlateLabel);
            Assert.Equal(0.2, definition.Thickness, 5);
            // The four grid nodes produce the one plate and no nodes or linear objects of the
            // model.
            Assert.Empty(model.Nodes);
            Assert.Empty(model.LinearObjects);
        }

        [Fact]
        public void LegacyArchive_UnicodeString_IsReadAsUtf16AndTheNextFieldFollows()
        {
            var stream = new MemoryStream();
            var w = new BinaryWriter(stream);
            // After the 0xFF byte and the 0xFFFE word, the length 3 counts characters, so six
            // UTF-16 little-endian bytes follow; reading "OK" next proves the reader advanced by
            // six bytes, not three.
            w.Write((byte)0xFF); // a Unicode string: 0xFF, 0xFFFE, then the length in chars
            w.Write((ushort)0xFFFE);
            w.Write((byte)3);
            w.Write(Encoding.Unicode.GetBytes("Wäl"));
            w.Write((byte)2);
            w.Write(Encoding.UTF8.GetBytes("OK"));
            stream.Position = 0;

            var reader = new Serialization.ArchiveReader(stream);
            Assert.Equal("Wäl", reader.ReadString());
            Assert.Equal("OK", reader.ReadString());
        }

        /// <summary>
        /// A schema 7 project: header, one thickness, six case labels, no loads or combinations,
        /// and a grid of 2 x 2 lines whose first node carries the plate of the only cell.
        /// </summary>
        private static byte[] WriteLegacyProject()
        {
            var stream = new MemoryStream();
            var w = new BinaryWriter(stream);

            // Text writes a one-byte length and then the UTF-8 bytes, so each string can be at
            // most 255 bytes.
            void Text(string value)
            {
                var bytes = Encoding.UTF8.GetBytes(value);
                w.Write((byte)bytes.Length);
                w.Write(bytes);
            }

            // Counts are written as 16-bit values.
            void Count(int count) => w.Write((ushort)count);
            // Plain writes a 16-bit zero before each record that is not introduced by Header.
            void Plain() => w.Write((ushort)0);
            void Header(ushort schema, string name)
            {
                // Header writes 0xFFFF, the schema number and the name's byte length, each as
                // 16-bit values, then the name; unlike Text, the length here takes two bytes.
                w.Write(ushort.MaxValue);
                w.Write(schema);
                var bytes = Encoding.UTF8.GetBytes(name);
                w.Write((ushort)bytes.Length);
                w.Write(bytes);
            }

            Plain(); // the document
            Header(7, "MAT_AllData");
            // The literal 0 is an int, so four bytes are written; the casts to short and float
            // elsewhere choose the width of each field, and a wrong width would shift every later
            // field.
            w.Write(0); // 3-D view
            w.Write(0); // reserved
            foreach (var text in new[] { "spWall", "legacy.wal", "WAL", "sig", "4.00", "Legacy wall", "One plate" })
            {
                Text(text);
            }

            w.Write(0); // date prefix
            // The date is stored as an OLE Automation double.
            w.Write(new DateTime(2005, 11, 1).ToOADate());
            // 1 | 1 << 1 | 2 << 2 = 1 + 2 + 8 = 11.
            w.Write((uint)(1 | 1 << 1 | 2 << 2)); // SI, self-weight, ACI 05
            w.Write((uint)0);
            w.Write(1.0f); // show factor
            w.Write(0.01f); // allowed displacement
            w.Write(10); // iterations
            w.Write(0.0f); // contact area
            w.Write((short)0); // reinforcement method
            w.Write(0.0f); // uplift
            Text("Grid");
            Text(string.Empty);
            w.Write(0); // check displacement
            w.Write(0); // second order
            w.Write(0); // wall shear design
            w.Write(0.0f);
            w.Write(0.0f);

            Count(1); // thicknesses
            Plain();
            Text("T200");
            w.Write(0.2f);
            // Nine empty counts follow the single thickness.
            for (int i = 0; i < 9; i++)
            {
                Count(0); // sections, cracking, concretes, steels, criteria, restraints, springs
            }

            foreach (var label in new[] { "Dead", string.Empty, string.Empty, string.Empty, string.Empty, string.Empty })
            {
                Text(label);
            }

            // 4 x 6 + 2 = 26 empty counts: four load kinds for each of the six cases, then two
            // more.
            for (int i = 0; i < 4 * 6 + 2; i++)
            {
                Count(0); // point, surface, line and linear-area loads per case; combinations
            }

            Plain(); // the grid
            Count(4);
            // Each of the four nodes is a Plain marker, a 16-bit thickness index (0 for the first
            // node, -1 for the others), then 16 + 30 = 46 further 16-bit -1 values.
            for (int node = 0; node < 4; node++)
            {
                Plain();
                w.Write((short)(node == 0 ? 0 : -1)); // thickness
                for (int i = 0; i < 16 + 30; i++)
                {
                    w.Write((short)-1);
                }
            }

            // Two column lines at 0 and 3 and two row lines at 0 and 2.4 form the one cell whose
            // 3.0 x 2.4 plate the import test checks.
            w.Write(2); // columns
            w.Write(2); // rows
            foreach (var lines in new[] { new[] { 0f, 3f }, new[] { 0f, 2.4f } })
            {
                Count(lines.Length);
                foreach (var coordinate in lines)
                {
                    Plain();
                    w.Write(coordinate);
                }
            }

            w.Flush();
            // ToArray returns the whole stream whatever its position.
            return stream.ToArray();
        }

        /// <summary>
        /// DXF group-code and value pairs, one per line: $INSUNITS set to 4 in the header, a circle
        /// on layer Holes, a closed (flag 1) three-vertex LWPOLYLINE on Outline, and a line on
        /// layer "0" from (0, 0) to (5, 5).
        /// </summary>
        private const string Dxf =
            "0\nSECTION\n2\nHEADER\n9\n$INSUNITS\n70\n4\n0\nENDSEC\n" +
            "0\nSECTION\n2\nENTITIES\n" +
            "0\nCIRCLE\n8\nHoles\n10\n1.0\n20\n2.0\n30\n0.0\n40\n0.5\n" +
            "0\nLWPOLYLINE\n8\nOutline\n90\n3\n70\n1\n10\n0.0\n20\n0.0\n10\n4.0\n20\n0.0\n10\n4.0\n20\n3.0\n" +
            "0\nLINE\n8\n0\n10\n0.0\n20\n0.0\n11\n5.0\n21\n5.0\n" +
            "0\nENDSEC\n0\nEOF\n";

        [Fact]
        public void DxfText_ReadsIntoItsEntities()
        {
            // Section index 4 is the one whose split content holds the three entities asserted
            // below.
            var sections = MeldaZa.CoreAssets.DataExchange.DXF.Legacy.DxfHelper.ReadSections(new StreamReader(new MemoryStream(Encoding.ASCII.GetBytes(Dxf))));
            var entities = new EntityCollection(MeldaZa.CoreAssets.DataExchange.DXF.Legacy.DxfHelper.SplitSection(sections[4]));

            var circle = Assert.Single(entities.Circles);
            Assert.Equal("Holes", circle.Layer);
            Assert.Equal(1.0, circle.X);
            Assert.Equal(2.0, circle.Y);
            Assert.Equal(0.5, circle.Radius);
            var outline = Assert.Single(entities.LwPolylines);
            Assert.True(outline.IsClosed);
            Assert.Equal(new[] { (0.0, 0.0), (4.0, 0.0), (4.0, 3.0) }, outline.Points.Select(p => (p.X, p.Y)));
            var line = Assert.Single(entities.Lines);
            // The line runs from (0, 0) to (5, 5), so both its maxima are 5.
            Assert.Equal(5.0, line.MaxX);
            Assert.Equal(5.0, line.MaxY);

            using (var reader = new DxfFileReader(new StreamReader(new MemoryStream(Encoding.ASCII.GetBytes(Dxf)))))
            {
                var drawing = Assert.IsType<DxfImport.Drawing.DxfDrawing>(reader.ReadDrawing(null));
                Assert.Equal(0.5, Assert.Single(drawing.Circles).Radius);
                Assert.Equal(3, Assert.Single(drawing.Polylines).Vertices.Count);
                // Only Holes and Outline are listed; the line's layer "0" is not among the
                // drawing's layers.
                Assert.Equal(new[] { "Holes", "Outline" }, drawing.Layers.Select(l => l.Name).OrderBy(n => n));
                // DrawingUnit converts back to the $INSUNITS value 4 written in the header.
                Assert.Equal(4, (int)drawing.DrawingUnit);
            }
        }

        /// <summary>
        /// A block holds name-value property lines and a table whose first row names the columns;
        /// each block and table closes with END.
        /// </summary>
        private const string Sptx =
            "BLOCK Wall\n" +
            "    Name  \"North wall\"\n" +
            "    Storeys  3\n" +
            "    TABLE Points\n" +
            "        X  Y\n" +
            "        1.5  2.5\n" +
            "        3.5  4.5\n" +
            "    END\n" +
            "END\n";

        /// <summary>
        /// The attributes tie each property to a property line or table of the "Wall" block by
        /// name, and each row property to a column.
        /// </summary>
        internal sealed class WallContract
        {
            [PropertyRef("Name")]
            public string Name { get; set; }

            [PropertyRef("Storeys")]
            public int Storeys { get; set; }

            [TableTarget("Points")]
            public PointRow[] Points { get; set; }
        }

        internal sealed class PointRow
        {
            [SptxColumn("X")]
            public double X { get; set; }

            [SptxColumn("Y")]
            public double Y { get; set; }
        }

        [Fact]
        public void SptxDocument_ReadsAndSerialisesBack()
        {
            // "Wall" names the block to read into the contract.
            var contract = SptxReader.DeserializeText<WallContract>(Sptx, "Wall");

            Assert.Equal("North wall", contract.Name);
            Assert.Equal(3, contract.Storeys);
            Assert.Equal(new[] { (1.5, 2.5), (3.5, 4.5) }, contract.Points.Select(p => (p.X, p.Y)));

            // The round trip serialises the contract, emits it as text and reads that text again,
            // so the emitted form must stay readable by the same reader.
            var document = new SptxSerializer(false).Serialize(contract, "Wall");
            string written = new SptxEmitter().Emit(document);
            var again = SptxReader.DeserializeText<WallContract>(written, "Wall");

            Assert.Equal(contract.Name, again.Name);
            Assert.Equal(contract.Storeys, again.Storeys);
            Assert.Equal(contract.Points.Select(p => (p.X, p.Y)), again.Points.Select(p => (p.X, p.Y)));
        }

        [Fact]
        public void SptxText_RepeatedTablesAndATableAndBlockOfOneName_AreRead()
        {
            // Arrays are written as tables or blocks repeating one name; a table and a block may
            // share a name.
            var document = SptxReader.ParseText(
                "BLOCK Wall\n" +
                "    TABLE Points\n        X  Y\n        1.5  2.5\n    END\n" +
                "    TABLE Points\n        X  Y\n        3.5  4.5\n    END\n" +
                "    BLOCK Points\n        Name  \"a\"\n    END\n" +
                "END\n");

            // The two "Points" tables are both kept, and the block named "Points" is read as a
            // separate inner block.
            Assert.Equal(2, document.Root.Tables.Count());
            Assert.Single(document.Root.InnerBlocks);
        }
    }
}
