/*
 * Writes a wall analysis's results into numbered binary streams through the shared
 * StorageProxy.Instance, with one FileIdentifiers value per stream. SaveResults opens the storage
 * for one path, calls the section writers in a fixed order, and closes every stream in a finally
 * block. Per-combination sections start with a short combination count and an int table of byte
 * offsets, one per combination, so a reader can seek to any combination's record; most envelope
 * sections start with just a short item count and hold one record per item. Node, element, row and
 * load-combination indexes are written 1-based. Solver messages go to a separate text file.
 */
namespace MeldaZa.Kernel.CoreAssets.Engine.Wall.Business {
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using EngineSupport;
    using MatrixStorage;
    using MeldaZa.Kernel.CoreAssets.Engine.Wall.DataClasses.Model;
    using MeldaZa.Kernel.CoreAssets.Engine.Wall.DataClasses.Results;
    using MeldaZa.Kernel.Fem.ResFiles.Output;

    /// <summary>
    /// Holds no state of its own; every writer below depends on StorageProxy.Instance having been
    /// initialized by SaveResults first.
    /// </summary>
    internal static class ResultsSaver {
        /// <summary>
        /// (1) Node displacements and rotations.
        /// (2) Plate internal moments.
        /// (3) Plate internal forces.
        /// (4) Node displacement envelopes.
        /// (5) Support reactions.
        /// (7)Support reactions envelopes.
        /// (8)Spring reactions.
        /// (9) Spring reactions envelopes. 
        /// (10) Stiffener internal forces. 
        /// (11) Wall cross sectional forces.
        /// (12) Stiffener flexure reinforcement envelopes.
        /// (13) Stiffener shear reinforcement.
        /// (14) Stiffener torsion reinforcement envelopes.
        /// (15) Stiffener reinforcement envelope summary.
        /// (16) Wall in-plane shear strength envelopes.
        /// (17) Wall out-of-plane shear strength envelopes.
        /// (18) Plate flexure reinforcement envelopes.
        /// </summary>
        internal static bool SaveResults(IEngineEventSink channel, string filePath, Model model, Results results) {
            // An exception from any writer skips the sections after it, is reported to the channel
            // and turns into a false result.
            try {
                // Initialize receives the single output path and the "wall" tag; every WriteData
                // call below goes to the storage opened here, so it must run first.
                StorageProxy.Instance.Initialize(new string[] { filePath }, "wall");

                //Node displacements and rotations
                channel.AddNoteItem("Saving node displacements and rotations ...");
                SaveNodeDisplacementsAndRotationsData(model, results);

                //Plate internal moments
                channel.AddNoteItem("Saving plate internal moments ...");
                // Writes only the moment components Mxx, Myy and Mxy; the membrane forces from the
                // same results entries go to a separate stream in the next call.
                SavePlateInternalMomentsAndForcesData(model, results);

                //Plate internal forces
                channel.AddNoteItem("Saving plate internal forces ...");
                SavePlateInternalForcesData(model, results);

                //Node displacement envelopes
                channel.AddNoteItem("Saving node displacement envelopes ...");
                SaveNodeDisplacementEnvelopesData(model, results);

                //Support reactions 
                channel.AddNoteItem("Saving support reactions ...");
                // Per-combination reactions for the nodes listed in RestrainedNodeAssignments.
                SaveSupportReactionsAndSpringReactionsData(model, results);

                //Support reactions envelopes
                channel.AddNoteItem("Saving support reactions envelopes ...");
                SaveSupportReactionsEnvelopesData(model, results);

                //Spring reactions 
                channel.AddNoteItem("Saving spring reactions ...");
                SaveSpringReactionsData(model, results);

                //Spring reactions envelopes
                channel.AddNoteItem("Saving spring reactions envelopes ...");
                SaveSpringReactionsEnvelopesData(model, results);

                //Stiffener internal forces
                channel.AddNoteItem("Saving stiffener internal forces ...");
                SaveStiffenerInternalForces(model, results);

                //Wall cross sectional forces
                channel.AddNoteItem("Saving wall cross sectional forces ...");
                SaveWallCrossSectionalForces(model, results);

                //Stiffener flexure reinforcement envelopes  
                channel.AddNoteItem("Saveing stiffener flexure reinforcement envelopes ...");
                SaveStiffenerFlexureReinforcementEnvelopes(model, results);

                //Stiffener shear reinforcement envelopes  
                channel.AddNoteItem("Saveing stiffener shear reinforcement envelopes ...");
                SaveStiffenerShearReinforcementEnvelopes(model, results);

                //Stiffener torsion reinforcement envelopes  
                channel.AddNoteItem("Saveing stiffener torsion reinforcement envelopes ...");
                SaveStiffenerTorsionReinforcementEnvelopes(model, results);

                //Stiffener reinforcement envelopes  
                channel.AddNoteItem("Saveing stiffener reinforcement envelope summary ...");
                SaveStiffenerReinforcementEnvelopeSummaries(model, results);

                //Wall in-plane shear strength 
                channel.AddNoteItem("Saving wall in-plane shear strength envelopes ...");
                SaveWallInPlaneShearStrengthData(model, results);

                //Wall out-of-plane shear strength 
                channel.AddNoteItem("Saving wall out-of-plane shear strength envelopes ...");
                SaveWallOutOfPlaneShearStrengthData(model, results);

                //Plate flexure reinforcement envelopes
                channel.AddNoteItem("Saveing plate flexure reinforcement envelopes ...");
                SavePlateFlexureReinforcementEnvelopes(model, results);

                // Reached only when every section was written without throwing.
                return true;
            } catch (Exception exc) {
                // Only the exception message reaches the channel, not the exception type or stack.
                channel.AddNoteItem($"Writing files failed with message \"{exc.Message}\"");
                return false;
            } finally {
                // Runs on success and on failure, so the streams opened by Initialize are closed
                // even when a section throws.
                CloseDataFiles();
            }
        }

        /// <summary>
        /// Does not use StorageProxy: writes each channel note as one text line into dir, under the
        /// file name built from the SolverMessages identifier. If SaveResults ran first, its
        /// progress notes are included.
        /// </summary>
        internal static void SaveSolverMessages(IEngineEventSink channel, string dir) {
            IEnumerable<string> lines = channel.Items.Select(e => e.Text);
            // File.WriteAllLines creates the file or overwrites an existing one.
            File.WriteAllLines(Path.Combine(dir, OutputFileSet.BuildFileName(OutputFileKind.Wall, (int)FileIdentifiers.SolverMessages)), lines);
        }

        /// <summary>
        /// Layout: short combination count, one int offset per combination, short node count, then
        /// six floats per node (Dx, Dy, Dz, Rx, Ry, Rz) for each combination in turn.
        /// results.NodeDisplacements is read combination-major, with entry i * nodeCount + j.
        /// </summary>
        private static void SaveNodeDisplacementsAndRotationsData(Model model, Results results) {
            int loadCombCount = model.LoadCombinations.Count;
            int nodeCount = model.Nodes.Count();
            // A short holds at most 32767, so larger combination or node counts don't fit in these
            // header fields.
            StorageProxy.Instance.WriteData((int)FileIdentifiers.PointDisplacementsAndRotations, (short)loadCombCount);

            int[] pointers = new int[loadCombCount];
            // The first record starts after the header. Counting shorts as 2 bytes and ints as 4,
            // the header is 4 bytes for the two short counts plus 4 bytes per offset. With zero
            // combinations the array is empty and this line throws, so SaveResults returns false.
            pointers[0] = 4 + loadCombCount * 4;
            // Each record holds six four-byte floats per node. Example: 3 combinations and 10
            // nodes give 240-byte records and offsets 16, 256 and 496.
            int recordSize = nodeCount * 6 * 4;
            for (int i = 1; i < loadCombCount; i++) {
                pointers[i] = pointers[i - 1] + recordSize;
            }
            StorageProxy.Instance.WriteData((int)FileIdentifiers.PointDisplacementsAndRotations, pointers);

            // The node count comes after the offset table but is still one of the 4 header bytes
            // counted in pointers[0].
            StorageProxy.Instance.WriteData((int)FileIdentifiers.PointDisplacementsAndRotations, (short)nodeCount);

            // All floats are gathered into one list and written in a single call after the loops.
            List<float> toPut = new List<float>();
            for (int i = 0; i < loadCombCount; i++) {
                for (int j = 0; j < nodeCount; j++) {
                    NodeDisplacement nd = results.NodeDisplacements[i * nodeCount + j];
                    toPut.Add(nd.Dx);
                    toPut.Add(nd.Dy);
                    toPut.Add(nd.Dz);
                    toPut.Add(nd.Rx);
                    toPut.Add(nd.Ry);
                    toPut.Add(nd.Rz);
                }
            }

            StorageProxy.Instance.WriteData((int)FileIdentifiers.PointDisplacementsAndRotations, toPut.ToArray());
        }

        /// <summary>
        /// Writes the area-element moment table. The header matches the displacement section. Then,
        /// for each combination and element, there are four corner entries, each a 1-based node
        /// number followed by the element's Mxx, Myy and Mxy. The same three values are repeated at
        /// every corner.
        /// </summary>
        private static void SavePlateInternalMomentsAndForcesData(Model model, Results results) {
            List<AreaElement> areaElements = model.AreaElements;
            int areaElCount = areaElements.Count;
            int loadCombCount = model.LoadCombinations.Count;
            StorageProxy.Instance.WriteData((int)FileIdentifiers.AreaElementInternalMoments, (short)loadCombCount);

            int[] pointers = new int[loadCombCount];
            pointers[0] = 4 + loadCombCount * 4;
            // Each corner entry is one short plus three floats, 14 bytes, and each element has
            // four corners. Example: 2 combinations and 50 elements give offsets 12 and 2812.
            int recordSize = areaElCount * 4 * 14;
            for (int i = 1; i < loadCombCount; i++) {
                pointers[i] = pointers[i - 1] + recordSize;
            }
            StorageProxy.Instance.WriteData((int)FileIdentifiers.AreaElementInternalMoments, pointers);

            StorageProxy.Instance.WriteData((int)FileIdentifiers.AreaElementInternalMoments, (short)areaElCount);

            for (int i = 0; i < loadCombCount; i++) {
                for (int j = 0; j < areaElCount; j++) {
                    // Results are read combination-major, with entry i * areaElCount + j, so
                    // results entry j must belong to model element j.
                    ElementInternalForcesAndMoments eifam = results.AreaElementInternalForcesAndMoments[i * areaElCount + j];
                    AreaElement ae = areaElements[j];
                    float[] f = new float[] { eifam.Mxx, eifam.Myy, eifam.Mxy };

                    // Corners are written in the order bottom-left, bottom-right, top-right,
                    // top-left, with each node index made 1-based.
                    StorageProxy.Instance.WriteData((int)FileIdentifiers.AreaElementInternalMoments, (short)(ae.BottomLeftNodeIndex + 1));
                    StorageProxy.Instance.WriteData((int)FileIdentifiers.AreaElementInternalMoments, f);

                    StorageProxy.Instance.WriteData((int)FileIdentifiers.AreaElementInternalMoments, (short)(ae.BottomRightNodeIndex + 1));
                    StorageProxy.Instance.WriteData((int)FileIdentifiers.AreaElementInternalMoments, f);

                    StorageProxy.Instance.WriteData((int)FileIdentifiers.AreaElementInternalMoments, (short)(ae.TopRightNodeIndex + 1));
                    StorageProxy.Instance.WriteData((int)FileIdentifiers.AreaElementInternalMoments, f);

                    StorageProxy.Instance.WriteData((int)FileIdentifiers.AreaElementInternalMoments, (short)(ae.TopLeftNodeIndex + 1));
                    StorageProxy.Instance.WriteData((int)FileIdentifiers.AreaElementInternalMoments, f);
                }
            }
        }

        /// <summary>
        /// Writes the node count, then for each envelope in results order six floats, max positive
        /// then min negative for Dx, Dy and Dz, followed by six shorts with the matching 1-based
        /// combination indexes. Rotations are not included, and there is no offset table.
        /// </summary>
        private static void SaveNodeDisplacementEnvelopesData(Model model, Results results) {
            // The count comes from model.Nodes while the loop runs over
            // results.NodeDisplacementEnvelopes, so a reader depends on both having one entry per
            // node.
            StorageProxy.Instance.WriteData((int)FileIdentifiers.PointDisplacementEnvelopes, (short)model.Nodes.Count);
            foreach (NodeDisplacementEnvelope nd in results.NodeDisplacementEnvelopes) {
                float[] f = new float[] {
                    nd.Dx.MaxPositiveValue,     nd.Dx.MinNegativeValue,
                    nd.Dy.MaxPositiveValue,     nd.Dy.MinNegativeValue,
                    nd.Dz.MaxPositiveValue,     nd.Dz.MinNegativeValue
                };
                StorageProxy.Instance.WriteData((int)FileIdentifiers.PointDisplacementEnvelopes, f);

                short[] g = new short[] {
                    (short)(nd.Dx.MaxPositiveLoadCombinationIndex+1),    (short)(nd.Dx.MinNegativeLoadCombinationIndex + 1),
                    (short)(nd.Dy.MaxPositiveLoadCombinationIndex+1),    (short)(nd.Dy.MinNegativeLoadCombinationIndex+1),
                    (short)(nd.Dz.MaxPositiveLoadCombinationIndex+1),    (short)(nd.Dz.MinNegativeLoadCombinationIndex+1)
                };
                StorageProxy.Instance.WriteData((int)FileIdentifiers.PointDisplacementEnvelopes, g);
            }
        }

        /// <summary>
        /// Gives the code stored next to each node number in restrained-list sections. A reader
        /// sees only these codes, so changing one changes what the file means. Any value not in the
        /// switch throws ArgumentOutOfRangeException.
        /// </summary>
        private static short ConvertDofIndex(DegreeOfFreedom degOfFredom) {
            switch (degOfFredom) {
                case DegreeOfFreedom.DX: return 3;
                case DegreeOfFreedom.DY: return 4;
                case DegreeOfFreedom.DZ: return 0;
                case DegreeOfFreedom.RX: return 1;
                case DegreeOfFreedom.RY: return 2;
                case DegreeOfFreedom.RZ: return 5;
                default:
                    throw new ArgumentOutOfRangeException(nameof(degOfFredom));
            }
        }

        /// <summary>
        /// Writes a list section for the given nodes: an int entry count of six per node, then for
        /// each node six pairs of a 1-based node number and a DOF code. Every listed node gets all
        /// six DOFs, regardless of its assignment.
        /// </summary>
        private static void PutPreRestrainedListSection(FileIdentifiers currStreamId, List<int> idxs) {
            int nodeCount = idxs.Count;
            int recordLength = 6 * nodeCount;
            // This length is an int, unlike the short counts elsewhere. It matches the 6 = 2 + 4
            // header bytes counted in SaveSingleForceNodeEnvelopesData.
            StorageProxy.Instance.WriteData((int)currStreamId, recordLength);

            // Enum.GetValues returns members sorted by value, and ToArray runs ConvertDofIndex on
            // every member. Any DegreeOfFreedom member outside the six in the switch therefore
            // throws here. The loop takes the codes in that sorted member order.
            short[] indexes = Enum.GetValues(typeof(DegreeOfFreedom)).Cast<DegreeOfFreedom>().Select(dof => ConvertDofIndex(dof)).ToArray();
            foreach (int nodeIndex in idxs) {
                for (int i = 0; i < 6; i++) {
                    StorageProxy.Instance.WriteData((int)currStreamId, (short)(nodeIndex + 1));
                    StorageProxy.Instance.WriteData((int)currStreamId, indexes[i]);
                }
            }

        }

        /// <summary>
        /// Writes per-combination reactions: a short combination count, int offsets, the
        /// restrained-list section for idxs, then six floats (Fx, Fy, Fz, Mx, My, Mz) per listed
        /// node for each combination.
        /// </summary>
        private static void SaveSingleForceNodeEnvelopesData(FileIdentifiers currStreamId, Model model, Results results, List<int> idxs) {
            int loadCombCount = model.LoadCombinations.Count;
            int nodeCount = idxs.Count;
            int recordSize = 6 * nodeCount;

            StorageProxy.Instance.WriteData((int)currStreamId, (short)loadCombCount);

            int[] pointers = new int[loadCombCount];
            // The first record follows the 2-byte combination count, 4 bytes per offset, the
            // 4-byte list length and the list itself. The list has 6 * nodeCount pairs of two-byte
            // shorts, which is 2 * recordSize * 2 bytes. Example: 2 combinations and 3 nodes give
            // recordSize 18 and offsets 86 and 158.
            pointers[0] = 6 + loadCombCount * 4 + 2 * recordSize * 2;
            // This is the byte step between offsets, six four-byte floats per node. recordSize
            // above counts list entries, not bytes.
            int pointerSize = nodeCount * 6 * 4;
            for (int i = 1; i < loadCombCount; i++) {
                pointers[i] = pointers[i - 1] + pointerSize;
            }
            StorageProxy.Instance.WriteData((int)currStreamId, pointers);

            PutPreRestrainedListSection(currStreamId, idxs);
            // Sized for six floats per listed node per combination. index advances by six per
            // node, so the array fills exactly.
            float[] f = new float[loadCombCount * recordSize];
            int index = 0;
            for (int i = 0; i < loadCombCount; i++) {
                foreach (int nodeIndex in idxs) {
                    // NodeReactions is indexed first by combination, then by model node index, not
                    // by the node's position in idxs.
                    f[index] = results.NodeReactions[i][nodeIndex].Fx;
                    f[index + 1] = results.NodeReactions[i][nodeIndex].Fy;
                    f[index + 2] = results.NodeReactions[i][nodeIndex].Fz;
                    f[index + 3] = results.NodeReactions[i][nodeIndex].Mx;
                    f[index + 4] = results.NodeReactions[i][nodeIndex].My;
                    f[index + 5] = results.NodeReactions[i][nodeIndex].Mz;
                    index += 6;
                }
            }
            StorageProxy.Instance.WriteData((int)currStreamId, f);

        }

        /// <summary>
        /// Writes one envelope as min negative value, max positive value, then their 1-based
        /// combination indexes. This is the reverse of the max-then-min order used for displacement
        /// envelopes.
        /// </summary>
        private static void PutSingleValueEnvelope(FileIdentifiers currStreamId, SingleValueEnvelope sve) {
            StorageProxy.Instance.WriteData((int)currStreamId, sve.MinNegativeValue);
            StorageProxy.Instance.WriteData((int)currStreamId, sve.MaxPositiveValue);
            StorageProxy.Instance.WriteData((int)currStreamId, (short)(sve.MinNegativeLoadCombinationIndex + 1));
            StorageProxy.Instance.WriteData((int)currStreamId, (short)(sve.MaxPositiveLoadCombinationIndex + 1));
        }

        /// <summary>
        /// Writes the restrained-list section for idxs, then six envelopes (Fx to Mz) for each
        /// listed node in list order. The section's own int length is the only header.
        /// </summary>
        private static void SaveSingleValueNodeEnvelopesData(FileIdentifiers currStreamId, Model model, List<NodeReactionEnvelope> nList, List<int> idxs) {
            PutPreRestrainedListSection(currStreamId, idxs);
            foreach (int nodeIndex in idxs) {
                // nList is indexed by model node index, so it needs an entry for every node that
                // can appear in idxs.
                NodeReactionEnvelope nre = nList[nodeIndex];
                PutSingleValueEnvelope(currStreamId, nre.Fx);
                PutSingleValueEnvelope(currStreamId, nre.Fy);
                PutSingleValueEnvelope(currStreamId, nre.Fz);
                PutSingleValueEnvelope(currStreamId, nre.Mx);
                PutSingleValueEnvelope(currStreamId, nre.My);
                PutSingleValueEnvelope(currStreamId, nre.Mz);
            }
        }

        /// <summary>
        /// Node indexes are taken from RestrainedNodeAssignments in their stored order; a node
        /// assigned twice is written twice.
        /// </summary>
        private static void SaveSupportReactionsAndSpringReactionsData(Model model, Results results) {
            List<int> preRestrainedIdxs = model.RestrainedNodeAssignments.Select(p => p.NodeIndex).ToList();
            SaveSingleForceNodeEnvelopesData(FileIdentifiers.SupportReactions, model, results, preRestrainedIdxs);
        }

        /// <summary>
        /// The service and ultimate streams use the same restrained-node list, each reading its own
        /// envelope list.
        /// </summary>
        private static void SaveSupportReactionsEnvelopesData(Model model, Results results) {
            List<int> preRestrainedIdxs = model.RestrainedNodeAssignments.Select(p => p.NodeIndex).ToList();
            SaveSingleValueNodeEnvelopesData(FileIdentifiers.SupportReactionsEnvelope_Service, model, results.NodeReactionEnvelopes_Service, preRestrainedIdxs);
            SaveSingleValueNodeEnvelopesData(FileIdentifiers.SupportReactionsEnvelope_Ultimate, model, results.NodeReactionEnvelopes_Ultimate, preRestrainedIdxs);
        }

        /// <summary>
        /// Reads the same NodeReactionEnvelopes lists as the support envelopes. Only the node list,
        /// taken from PointSpringAssignments, and the target streams differ.
        /// </summary>
        private static void SaveSpringReactionsEnvelopesData(Model model, Results results) {
            List<int> preRestrainedIdxs = model.PointSpringAssignments.Select(p => p.NodeIndex).ToList();
            SaveSingleValueNodeEnvelopesData(FileIdentifiers.SpringReactionsEnvelope_Service, model, results.NodeReactionEnvelopes_Service, preRestrainedIdxs);
            SaveSingleValueNodeEnvelopesData(FileIdentifiers.SpringReactionsEnvelope_Ultimate, model, results.NodeReactionEnvelopes_Ultimate, preRestrainedIdxs);
        }

        /// <summary>
        /// Same layout as the support reactions, limited to nodes with point springs.
        /// </summary>
        private static void SaveSpringReactionsData(Model model, Results results) {
            List<int> preRestrainedIdxs = model.PointSpringAssignments.Select(p => p.NodeIndex).ToList();
            SaveSingleForceNodeEnvelopesData(FileIdentifiers.SpringReactions, model, results, preRestrainedIdxs);
        }

        /// <summary>
        /// Mirrors the moment section but writes the membrane forces Nxx, Nyy and Nxy from the same
        /// results entries. It uses its own stream with the same offsets and corner order.
        /// </summary>
        private static void SavePlateInternalForcesData(Model model, Results results) {
            List<AreaElement> areaElements = model.AreaElements;
            int areaElCount = areaElements.Count;
            int loadCombCount = model.LoadCombinations.Count;
            StorageProxy.Instance.WriteData((int)FileIdentifiers.AreaElementInternalForces, (short)loadCombCount);

            int[] pointers = new int[loadCombCount];
            pointers[0] = 4 + loadCombCount * 4;
            int recordSize = areaElCount * 4 * 14;
            for (int i = 1; i < loadCombCount; i++) {
                pointers[i] = pointers[i - 1] + recordSize;
            }
            StorageProxy.Instance.WriteData((int)FileIdentifiers.AreaElementInternalForces, pointers);

            StorageProxy.Instance.WriteData((int)FileIdentifiers.AreaElementInternalForces, (short)areaElCount);

            for (int i = 0; i < loadCombCount; i++) {
                for (int j = 0; j < areaElCount; j++) {
                    ElementInternalForcesAndMoments eifam = results.AreaElementInternalForcesAndMoments[i * areaElCount + j];
                    AreaElement ae = areaElements[j];
                    float[] f = new float[] { eifam.Nxx, eifam.Nyy, eifam.Nxy };

                    StorageProxy.Instance.WriteData((int)FileIdentifiers.AreaElementInternalForces, (short)(ae.BottomLeftNodeIndex + 1));
                    StorageProxy.Instance.WriteData((int)FileIdentifiers.AreaElementInternalForces, f);

                    StorageProxy.Instance.WriteData((int)FileIdentifiers.AreaElementInternalForces, (short)(ae.BottomRightNodeIndex + 1));
                    StorageProxy.Instance.WriteData((int)FileIdentifiers.AreaElementInternalForces, f);

                    StorageProxy.Instance.WriteData((int)FileIdentifiers.AreaElementInternalForces, (short)(ae.TopRightNodeIndex + 1));
                    StorageProxy.Instance.WriteData((int)FileIdentifiers.AreaElementInternalForces, f);

                    StorageProxy.Instance.WriteData((int)FileIdentifiers.AreaElementInternalForces, (short)(ae.TopLeftNodeIndex + 1));
                    StorageProxy.Instance.WriteData((int)FileIdentifiers.AreaElementInternalForces, f);
                }
            }
        }

        /// <summary>
        /// Writes per-combination stiffener forces. The header matches the displacement section.
        /// Then each line element has two entries, start then end, each a 1-based element number, a
        /// 1-based node number and six floats (Nx, Vy, Vz, Tx, BMy, BMz).
        /// </summary>
        private static void SaveStiffenerInternalForces(Model model, Results results) {
            List<LineElement> lineElements = model.LineElements;
            int lineElCount = lineElements.Count;
            int loadCombCount = model.LoadCombinations.Count;
            StorageProxy.Instance.WriteData((int)FileIdentifiers.StiffenersInternalForces, (short)loadCombCount);

            int[] pointers = new int[loadCombCount];
            pointers[0] = 4 + loadCombCount * 4;
            // Each entry is two shorts and six floats, 28 bytes, with two entries per element.
            // Example: 4 elements give a 224-byte step between combination offsets.
            int recordSize = lineElCount * 2 * 28;
            for (int i = 1; i < loadCombCount; i++) {
                pointers[i] = pointers[i - 1] + recordSize;
            }
            StorageProxy.Instance.WriteData((int)FileIdentifiers.StiffenersInternalForces, pointers);

            StorageProxy.Instance.WriteData((int)FileIdentifiers.StiffenersInternalForces, (short)lineElCount);

            for (int i = 0; i < loadCombCount; i++) {
                for (int j = 0; j < lineElCount; j++) {
                    // Read combination-major, with entry i * lineElCount + j.
                    StiffenerInternalForces stiffenerInternalForce = results.StiffenerInternalForces[i * lineElCount + j];
                    LineElement le = lineElements[j];

                    StorageProxy.Instance.WriteData((int)FileIdentifiers.StiffenersInternalForces, (short)(j + 1));
                    StorageProxy.Instance.WriteData((int)FileIdentifiers.StiffenersInternalForces, (short)(le.StartNodeIndex + 1));
                    float[] f = new float[] {
                        stiffenerInternalForce.StartForces.Nx, stiffenerInternalForce.StartForces.Vy, stiffenerInternalForce.StartForces.Vz,
                        stiffenerInternalForce.StartForces.Tx, stiffenerInternalForce.StartForces.BMy, stiffenerInternalForce.StartForces.BMz
                    };
                    StorageProxy.Instance.WriteData((int)FileIdentifiers.StiffenersInternalForces, f);

                    StorageProxy.Instance.WriteData((int)FileIdentifiers.StiffenersInternalForces, (short)(j + 1));
                    StorageProxy.Instance.WriteData((int)FileIdentifiers.StiffenersInternalForces, (short)(le.EndNodeIndex + 1));
                    // The end-node entry is filled from EndForces.
                    f = new float[] {
                        stiffenerInternalForce.EndForces.Nx, stiffenerInternalForce.EndForces.Vy, stiffenerInternalForce.EndForces.Vz,
                        stiffenerInternalForce.EndForces.Tx, stiffenerInternalForce.EndForces.BMy, stiffenerInternalForce.EndForces.BMz
                    };
                    StorageProxy.Instance.WriteData((int)FileIdentifiers.StiffenersInternalForces, f);
                }
            }
        }

        /// <summary>
        /// Writes per-combination wall section forces. After the header, each row has two face
        /// entries holding the 1-based row number, the face index and seven floats (XCentroid, Vux,
        /// Nuy, Muz, Vuz, Mux, Muy). Only the count of model.Rows is used.
        /// </summary>
        private static void SaveWallCrossSectionalForces(Model model, Results results) {
            List<float> Rows = model.Rows;
            int rowCount = Rows.Count;
            int loadCombCount = model.LoadCombinations.Count;
            StorageProxy.Instance.WriteData((int)FileIdentifiers.WallCrossSectionalForces, (short)loadCombCount);

            int[] pointers = new int[loadCombCount];
            pointers[0] = 4 + loadCombCount * 4;
            // num rows * 2 faces per row * 32 bytes per data element
            int recordSize = rowCount * 2 * 32;
            for (int i = 1; i < loadCombCount; i++) {
                pointers[i] = pointers[i - 1] + recordSize;
            }
            StorageProxy.Instance.WriteData((int)FileIdentifiers.WallCrossSectionalForces, pointers);

            StorageProxy.Instance.WriteData((int)FileIdentifiers.WallCrossSectionalForces, (short)rowCount);

            for (int i = 0; i < loadCombCount; i++) {
                for (int j = 0; j < rowCount; j++) {
                    for (int ff = 0; ff < 2; ff++) {
                        // Results are laid out by combination, then row, then face. Example: with
                        // 5 rows, combination 1, row 2, face 1 reads entry 1 * 10 + 2 * 2 + 1 =
                        // 15.
                        CrossSectionalForces crossectionalForce = results.CrossSectionalForces[i * rowCount * 2 + j * 2 + ff];
                        StorageProxy.Instance.WriteData((int)FileIdentifiers.WallCrossSectionalForces, (short)(j + 1));
                        // The face index is written 0-based, as 0 or 1. The row number beside it
                        // is 1-based, as are the side indexes in the shear strength sections.
                        StorageProxy.Instance.WriteData((int)FileIdentifiers.WallCrossSectionalForces, (short)ff);
                        float[] f = new float[] { crossectionalForce.XCentroid, crossectionalForce.Vux, crossectionalForce.Nuy,
                        crossectionalForce.Muz, crossectionalForce.Vuz, crossectionalForce.Mux, crossectionalForce.Muy
                    };
                        StorageProxy.Instance.WriteData((int)FileIdentifiers.WallCrossSectionalForces, f);
                    }
                }
            }
        }

        /// <summary>
        /// Writes an element count, then per stiffener three shorts and five floats (As,
        /// RatioOfSteel, Pu, Muy, Muz). The shorts are the 1-based element number, the 1-based
        /// governing combination and the design status. There is one envelope per element and no
        /// offset table.
        /// </summary>
        private static void SaveStiffenerFlexureReinforcementEnvelopes(Model model, Results results) {
            int lineElCount = model.LineElements.Count;
            StorageProxy.Instance.WriteData((int)FileIdentifiers.StiffenerFlexureReinforcementEnvelopes, (short)lineElCount);
            for (int oo = 0; oo < lineElCount; oo++) {
                StiffenerFlexureReinforcementEnvelope sFlexureReinforceEnvelop = results.StiffenerFlexureReinforcementEnvelopes[oo];
                short[] s = new short[] {
                    (short)(oo + 1),(short)(sFlexureReinforceEnvelop.LoadConbinationIndex + 1),(short)sFlexureReinforceEnvelop.DesignStatus
                };
                StorageProxy.Instance.WriteData((int)FileIdentifiers.StiffenerFlexureReinforcementEnvelopes, s);
                float[] f = new float[] {
                    sFlexureReinforceEnvelop.As, sFlexureReinforceEnvelop.RatioOfSteel, sFlexureReinforceEnvelop.Pu, sFlexureReinforceEnvelop.Muy, sFlexureReinforceEnvelop.Muz
                };
                StorageProxy.Instance.WriteData((int)FileIdentifiers.StiffenerFlexureReinforcementEnvelopes, f);
            }
        }

        /// <summary>
        /// Same pattern with four shorts and ten floats. The shorts are the element number, the y
        /// and z governing combinations and the status. The floats are the y-direction group, then
        /// the z-direction group.
        /// </summary>
        private static void SaveStiffenerShearReinforcementEnvelopes(Model model, Results results) {
            int lineElCount = model.LineElements.Count;
            StorageProxy.Instance.WriteData((int)FileIdentifiers.StiffenerShearReinforcementEnvelopes, (short)lineElCount);
            for (int i = 0; i < lineElCount; i++) {
                StiffenerShearReinforcementEnvelope sShearReinforceEnvelop = results.StiffenerShearReinforcementEnvelopes[i];
                short[] s = new short[] {
                    (short)(i + 1),(short)(sShearReinforceEnvelop.LoadConbinationIndex_y + 1),(short)(sShearReinforceEnvelop.LoadConbinationIndex_z + 1),(short)sShearReinforceEnvelop.DesignStatus
                };
                StorageProxy.Instance.WriteData((int)FileIdentifiers.StiffenerShearReinforcementEnvelopes, s);
                float[] f = new float[] {
                    sShearReinforceEnvelop.Avs_y, sShearReinforceEnvelop.MaxSpacing_y, sShearReinforceEnvelop.Pu_y, sShearReinforceEnvelop.Vu_y, sShearReinforceEnvelop.Tu_y,
                    sShearReinforceEnvelop.Avs_z, sShearReinforceEnvelop.MaxSpacing_z, sShearReinforceEnvelop.Pu_z, sShearReinforceEnvelop.Vu_z, sShearReinforceEnvelop.Tu_z
                };
                StorageProxy.Instance.WriteData((int)FileIdentifiers.StiffenerShearReinforcementEnvelopes, f);
            }
        }

        /// <summary>
        /// Same pattern: three shorts (element number, governing combination, status), then six
        /// floats (Ats, Al, Pu, Vu, Tu, MaxSpacing).
        /// </summary>
        private static void SaveStiffenerTorsionReinforcementEnvelopes(Model model, Results results) {
            int lineElCount = model.LineElements.Count;
            StorageProxy.Instance.WriteData((int)FileIdentifiers.StiffenerTorsionReinforcementEnvelopes, (short)lineElCount);
            for (int i = 0; i < lineElCount; i++) {
                StiffenerTorsionReinforcementEnvelope sTorsionReinforceEnvelop = results.StiffenerTorsionReinforcementEnvelopes[i];
                short[] s = new short[] {
                    (short)(i + 1),(short)(sTorsionReinforceEnvelop.LoadCombinationIndex + 1),(short)sTorsionReinforceEnvelop.DesignStatus
                };
                StorageProxy.Instance.WriteData((int)FileIdentifiers.StiffenerTorsionReinforcementEnvelopes, s);
                float[] f = new float[] {
                    sTorsionReinforceEnvelop.Ats, sTorsionReinforceEnvelop.Al, sTorsionReinforceEnvelop.Pu, sTorsionReinforceEnvelop.Vu, sTorsionReinforceEnvelop.Tu, sTorsionReinforceEnvelop.MaxSpacing
                };
                StorageProxy.Instance.WriteData((int)FileIdentifiers.StiffenerTorsionReinforcementEnvelopes, f);
            }
        }

        /// <summary>
        /// Summary records carry no combination index. The shorts are the element number and the
        /// flexure and shear design statuses, followed by six floats.
        /// </summary>
        private static void SaveStiffenerReinforcementEnvelopeSummaries(Model model, Results results) {
            int lineElCount = model.LineElements.Count;
            StorageProxy.Instance.WriteData((int)FileIdentifiers.StiffenerReinforcementEnvelopeSummary, (short)lineElCount);
            for (int i = 0; i < lineElCount; i++) {
                StiffenerReinforcementEnvelopeSummary sRESummary = results.StiffenerReinforcementEnvelopeSummary[i];
                short[] s = new short[] {
                    (short)(i + 1),(short)sRESummary.DesignStatusFlexure,(short)sRESummary.DesignStatusShear
                };
                StorageProxy.Instance.WriteData((int)FileIdentifiers.StiffenerReinforcementEnvelopeSummary, s);
                float[] f = new float[] {
                    sRESummary.As, sRESummary.Al, sRESummary.Avs_y, sRESummary.Avs_z, sRESummary.Ats, sRESummary.MaxSpacing
                };
                StorageProxy.Instance.WriteData((int)FileIdentifiers.StiffenerReinforcementEnvelopeSummary, f);
            }
        }

        /// <summary>
        /// Writes a row count, then two entries per row, sides 1 and 2. Each entry holds the
        /// 1-based row, side and governing combination numbers and four floats (Nu, Mu, Vu, PhiVc).
        /// The results list holds two envelopes per row, at entry oo * 2 + ad.
        /// </summary>
        private static void SaveWallInPlaneShearStrengthData(Model model, Results results) {
            int rowCount = model.Rows.Count;
            StorageProxy.Instance.WriteData((int)FileIdentifiers.WallConcreteInPlaneShearStrengthEnvelopes, (short)rowCount);
            for (int oo = 0; oo < rowCount; oo++) {
                for (int ad = 0; ad < 2; ad++) {
                    WallConcreteShearStrengthEnvelope wallCpcreteShearStrenghEnvelopes = results.WallConcreteInPlaneShearStrengthEnvelopes[oo * 2 + ad];
                    short[] s = new short[] {
                        (short)(oo + 1),(short)(ad + 1),(short)(wallCpcreteShearStrenghEnvelopes.LoadConbinationIndex + 1)
                    };
                    StorageProxy.Instance.WriteData((int)FileIdentifiers.WallConcreteInPlaneShearStrengthEnvelopes, s);
                    float[] f = new float[] {
                        wallCpcreteShearStrenghEnvelopes.Nu, wallCpcreteShearStrenghEnvelopes.Mu, wallCpcreteShearStrenghEnvelopes.Vu, wallCpcreteShearStrenghEnvelopes.PhiVc
                    };
                    StorageProxy.Instance.WriteData((int)FileIdentifiers.WallConcreteInPlaneShearStrengthEnvelopes, f);
                }
            }
        }

        /// <summary>
        /// Identical layout to the in-plane section, read from the out-of-plane envelope list and
        /// written to its own stream.
        /// </summary>
        private static void SaveWallOutOfPlaneShearStrengthData(Model model, Results results) {
            int rowCount = model.Rows.Count;
            StorageProxy.Instance.WriteData((int)FileIdentifiers.WallConcreteOutOfPlaneShearStrengthEnvelopes, (short)rowCount);
            for (int i = 0; i < rowCount; i++) {
                for (int j = 0; j < 2; j++) {
                    WallConcreteShearStrengthEnvelope wallCpcreteShearStrenghEnvelopes = results.WallConcreteOutOfPlaneShearStrengthEnvelopes[i * 2 + j];
                    short[] s = new short[] {
                        (short)(i + 1),(short)(j + 1),(short)(wallCpcreteShearStrenghEnvelopes.LoadConbinationIndex + 1)
                    };
                    StorageProxy.Instance.WriteData((int)FileIdentifiers.WallConcreteOutOfPlaneShearStrengthEnvelopes, s);
                    float[] f = new float[] {
                        wallCpcreteShearStrenghEnvelopes.Nu, wallCpcreteShearStrenghEnvelopes.Mu, wallCpcreteShearStrenghEnvelopes.Vu, wallCpcreteShearStrenghEnvelopes.PhiVc
                    };
                    StorageProxy.Instance.WriteData((int)FileIdentifiers.WallConcreteOutOfPlaneShearStrengthEnvelopes, f);
                }
            }
        }

        /// <summary>
        /// Writes an element count, then per area element five shorts and eight floats, horizontal
        /// values first, then vertical. No element number is written, so a reader identifies
        /// elements by position.
        /// </summary>
        private static void SavePlateFlexureReinforcementEnvelopes(Model model, Results results) {
            int areaElCount = model.AreaElements.Count;
            StorageProxy.Instance.WriteData((int)FileIdentifiers.PlateFlexureReinforcementEnvelopes, (short)areaElCount);
            for (int i = 0; i < areaElCount; i++) {
                PlateFlexureReinforcementEnvelope plateFlexureReinEnvelope = results.PlateFlexureReinforcementEnvelopes[i];
                // The first two shorts hold DesignStatus_h and DesignStatus_v. The combination indexes follow,
                // 1-based, and then the curtain count.
                short[] s = new short[] {
                    (short)plateFlexureReinEnvelope.DesignStatus_h,(short)plateFlexureReinEnvelope.DesignStatus_v,
                    (short)(plateFlexureReinEnvelope.CombinationIndex_h+1),(short)(plateFlexureReinEnvelope.CombinationIndex_v+1),
                    (short)plateFlexureReinEnvelope.NumCurtains
                };
                StorageProxy.Instance.WriteData((int)FileIdentifiers.PlateFlexureReinforcementEnvelopes, s);
                float[] f = new float[] {
                    plateFlexureReinEnvelope.AreaOfSteel_h, plateFlexureReinEnvelope.RatioOfSteel_h, plateFlexureReinEnvelope.Pu_h, plateFlexureReinEnvelope.Mu_h,
                    plateFlexureReinEnvelope.AreaOfSteel_v, plateFlexureReinEnvelope.RatioOfSteel_v, plateFlexureReinEnvelope.Pu_v, plateFlexureReinEnvelope.Mu_v
                };
                StorageProxy.Instance.WriteData((int)FileIdentifiers.PlateFlexureReinforcementEnvelopes, f);
            }
        }

        /// <summary>
        /// Closes the containers for every FileIdentifiers member. This includes EngineInput,
        /// SolverMessages, AnalyzerData and DesignerData, which this class never writes through
        /// StorageProxy.
        /// </summary>
        private static void CloseDataFiles() {
            StorageProxy.Instance.CloseContainers(Enum.GetValues(typeof(FileIdentifiers)).Cast<FileIdentifiers>().Select(id => (int)id));
        }

        /// <summary>
        /// The numeric values are the stream ids passed to StorageProxy, and SolverMessages also
        /// names the message file. Changing a value moves a section to a different stream, and any
        /// added member is also closed by CloseDataFiles.
        /// </summary>
        internal enum FileIdentifiers {
            EngineInput = 1,
            PointDisplacementsAndRotations = 8,
            AreaElementInternalMoments = 11,
            PointDisplacementEnvelopes = 12,
            SolverMessages = 22,
            SupportReactions = 23,
            SupportReactionsEnvelope_Service = 25,
            SupportReactionsEnvelope_Ultimate = 26,
            SpringReactions = 32,
            SpringReactionsEnvelope_Service = 37,
            SpringReactionsEnvelope_Ultimate = 38,
            AreaElementInternalForces = 42,
            StiffenersInternalForces = 43,
            WallCrossSectionalForces = 44,
            StiffenerFlexureReinforcementEnvelopes = 45,
            StiffenerShearReinforcementEnvelopes = 46,
            StiffenerTorsionReinforcementEnvelopes = 47,
            StiffenerReinforcementEnvelopeSummary = 48,
            WallConcreteInPlaneShearStrengthEnvelopes = 49,
            WallConcreteOutOfPlaneShearStrengthEnvelopes = 50,
            PlateFlexureReinforcementEnvelopes = 51,
            AnalyzerData = 52,
            DesignerData = 53
        }
    }
}
