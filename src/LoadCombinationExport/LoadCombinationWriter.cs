/*
 * Writes generated load combinations for every design code except UNDEFINED, combined with each of
 * sixteen load case sets. For each pair it builds a throwaway storage model and fills its service
 * and ultimate combinations from the calculator. It then exports the model through a fresh
 * CommandBuilder and writes the text under a comment naming the code. CreateLoadCaseSets supplies
 * the sets, and CreateModel turns one set into load case definitions named by letter.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using App.UnitDisplay;
using MeldaZa.CoreAssets.AppManager.Wall.Services.LoadCombination;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Definitions;
using MeldaZa.CoreAssets.AppManager.Wall.ImportExport.LoadCombinations;

namespace LoadCombinationExport
{
    internal sealed class LoadCombinationWriter
    {
        public void ExportCombinations(Stream stream)
        {
            // Enum.GetValues lists the codes in order of their underlying values, so the output
            // blocks appear in that order.
            var codes = Enum.GetValues(typeof(DesignCode))
                .OfType<DesignCode>()
                .ToList();

            var combinations = CreateLoadCaseSets();

            var services = new DefaultLocalization();

            // The final true leaves the caller's stream open after this writer is disposed, so the
            // caller keeps ownership of the stream.
            using (var sw = new StreamWriter(stream, Encoding.UTF8, 1024, true))
            {
                foreach (var code in codes)
                {
                    if (code == DesignCode.UNDEFINED)
                        continue;

                    foreach (var combination in combinations)
                    {
                        var model = CreateModel(code, combination);

                        var calculator = new LoadCombinationsCalculator();

                        var loadCombinations = calculator.CreateServiceCombinations(model.LoadCaseDefinitions, code);
                        // Each list is cleared before AddRange, so the model holds only the
                        // combinations just computed for this code and set.
                        model.ServiceLoadCombinations.Clear();
                        model.ServiceLoadCombinations.AddRange(loadCombinations);

                        loadCombinations = calculator.CreateUltimateCombinations(model.LoadCaseDefinitions, code);
                        model.UltimateLoadCombinations.Clear();
                        model.UltimateLoadCombinations.AddRange(loadCombinations);

                        var exporter = new LoadCombinationExporter();
                        // Each export gets a new CommandBuilder, so no lines carry over between
                        // blocks. Every block is written as a header comment, the exported text
                        // and an empty line.
                        var result = exporter.Export(new CommandBuilder(), model);
                        
                        sw.WriteLine("// " + services.AvailableDesignCodes[code]);
                        sw.WriteLine(result);
                        sw.WriteLine();
                    }
                }

                sw.Flush();
            }
        }

        private WallStorageModel CreateModel(DesignCode code, LoadCaseSet combination)
        {
            var model = new WallStorageModel();
            model.ModelInfo.DesignCode = code;
            model.LoadCaseDefinitions.Clear();

            // Cases are named with consecutive letters from A in set order, so a five-type set
            // gives A to E, with Dead as A.
            char letter = 'A';
            for (int i = 0; i < combination.LoadCaseTypes.Count; i++)
            {
                char abc = (char)(letter + i);
                string charValue = abc.ToString(CultureInfo.InvariantCulture);
                var type = combination.LoadCaseTypes[i];
                
                model.LoadCaseDefinitions.Add(new LoadCaseDefinition(charValue, "", false, type));
            }

            return model;
        }

        /// <summary>
        /// Keeps the load case types in argument order. The params array itself is stored, not
        /// copied.
        /// </summary>
        private sealed class LoadCaseSet
        {
            private readonly IList<LoadCaseType> m_Types;

            public LoadCaseSet(params LoadCaseType[] types)
            {
                m_Types = types;
            }

            public IList<LoadCaseType> LoadCaseTypes { get { return m_Types; } }
        }

        /// <summary>
        /// The sixteen sets are Dead combined with every subset of Live, Snow, Wind and EQ. They
        /// run from the five-type set down to Dead alone.
        /// </summary>
        private IList<LoadCaseSet> CreateLoadCaseSets()
        {
            var list = new List<LoadCaseSet>();

            list.Add(new LoadCaseSet(LoadCaseType.Dead, LoadCaseType.Live, LoadCaseType.Snow, LoadCaseType.Wind, LoadCaseType.EQ));

            list.Add(new LoadCaseSet(LoadCaseType.Dead, LoadCaseType.Live, LoadCaseType.Snow, LoadCaseType.Wind));

            list.Add(new LoadCaseSet(LoadCaseType.Dead, LoadCaseType.Live, LoadCaseType.Snow, LoadCaseType.EQ));

            list.Add(new LoadCaseSet(LoadCaseType.Dead, LoadCaseType.Live, LoadCaseType.Wind, LoadCaseType.EQ));

            list.Add(new LoadCaseSet(LoadCaseType.Dead, LoadCaseType.Snow, LoadCaseType.Wind, LoadCaseType.EQ));

            list.Add(new LoadCaseSet(LoadCaseType.Dead, LoadCaseType.Live, LoadCaseType.Snow));

            list.Add(new LoadCaseSet(LoadCaseType.Dead, LoadCaseType.Live, LoadCaseType.Wind));

            list.Add(new LoadCaseSet(LoadCaseType.Dead, LoadCaseType.Snow, LoadCaseType.Wind));

            list.Add(new LoadCaseSet(LoadCaseType.Dead, LoadCaseType.Live, LoadCaseType.EQ));

            list.Add(new LoadCaseSet(LoadCaseType.Dead, LoadCaseType.Snow, LoadCaseType.EQ));

            list.Add(new LoadCaseSet(LoadCaseType.Dead, LoadCaseType.Wind, LoadCaseType.EQ));

            list.Add(new LoadCaseSet(LoadCaseType.Dead, LoadCaseType.Live));

            list.Add(new LoadCaseSet(LoadCaseType.Dead, LoadCaseType.Snow));

            list.Add(new LoadCaseSet(LoadCaseType.Dead, LoadCaseType.Wind));

            list.Add(new LoadCaseSet(LoadCaseType.Dead, LoadCaseType.EQ));

            list.Add(new LoadCaseSet(LoadCaseType.Dead));

            return list;
        }
    }
}
