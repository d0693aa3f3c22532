/*
 * Copies the results of a finished wall analysis, and optionally its reinforcement design, from
 * the solver objects into a new Results object built on the model. TryLoadResults queries the
 * AnalysisSolver and IWallDesignEngine one entity at a time, always passing 1-based element ids
 * and 1-based combination numbers. It stores combinations as 0-based indices and element ids as
 * 1-based. Sections run in a fixed order, and a failed displacement, displacement-envelope or
 * plate-force read stops the method with false. ReadSolverMessages separately turns a text file
 * from the solver output folder into one message per line.
 */
using MeldaZa.Kernel.CoreAssets.Engine.Wall.DataClasses.Model;
using MeldaZa.Kernel.CoreAssets.Engine.Wall.DataClasses.Results;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using MeldaZa.Kernel.Fem.ResFiles.Output;
using FeaAnalysis;
using EngineSupport;

namespace MeldaZa.Kernel.CoreAssets.Engine.Wall.Business
{
    /// <summary>
    /// Stateless helper; each call builds its own Results, so calls need no ordering between them.
    /// </summary>
    internal static class ResultsReader
    {
        private const byte END_OF_LIST = 0x00;
        private const byte UNAVAILABLE_RESULT = 0x01;
        /// <summary>
        /// Selector passed to getParticularPierCheckStatus to pick the in-plane shear check; the
        /// out-of-plane constant picks the other check through the same call.
        /// </summary>
        private const short IN_PLANE_SHEAR_CHECK = 1;
        private const short OUT_OF_PLANE_SHEAR_CHECK = 2;
        /// <summary>
        /// Reads the calculation results.
        /// </summary>
        /// <param name="advancedRFunctions">The analysis solver.</param>
        /// <param name="reinforcement">The design engine.</param>
        /// <param name="model">The model.</param>
        /// <param name="results">The results read.</param>
        /// <returns>false if a result could not be read.</returns>
        internal static bool TryLoadResults(AnalysisSolver advancedRFunctions, IWallDesignEngine reinforcement, Model model, out Results results)
        {
            // Assigned before any read, so a false return still hands the caller a partly filled
            // Results.
            results = new Results(model);

            #region overview
            // These counts fix every loop bound below; the solver is assumed to hold entities
            // numbered 1..count for each.
            int nn = model.Nodes.Count;
            int nl = model.LoadCombinations.Count;
            int nae = model.AreaElements.Count;
            int nle = model.LineElements.Count;
            int ng = model.Rows.Count;

            // center of gravity
            float gx = 0;
            float gy = 0;
            // Only the plan position comes back, so the stored centre has z fixed at 0.
            advancedRFunctions.getGravityCenter(ref gx, ref gy);
            results.CenterOfGravity = new Node(gx, gy, 0f);

            for (int i = 0; i < nl; i++)
            {
                // The same six locals are reused for the loads call and the reactions call; the
                // second call overwrites them after the loads are stored.
                float fx = 0, fy = 0, fz = 0, mx = 0, my = 0, mz = 0;
                advancedRFunctions.getSumOfLoadsAtGravityCenter((short)(i + 1), ref fx, ref fy, ref fz, ref mx, ref my, ref mz);
                results.SumOfLoadsAtCenterOfGravity.Add(new PointLoad(fx, fy, fz, mx, my, mz));
                advancedRFunctions.getNodeSumOfReactionsAtGravityCenter((short)(i + 1), ref fx, ref fy, ref fz, ref mx, ref my, ref mz);
                // The one-argument NodeReaction is used here because the reaction sum belongs to a
                // combination, not to a node.
                results.SumOfRactionsAtCenterOfGravity.Add(new NodeReaction(i));
                results.SumOfRactionsAtCenterOfGravity[i].SetValues(fx, fy, fz, mx, my, mz);
            }
            #endregion

            #region nodal displacement
            // Displacements are stored combination-major: with nn = 3, combination index 1 and
            // node 2 land at list index 1*3 + 1 = 4.
            for (int i = 0; i < nl; i++)
            {
                #region node displacements
                for (int j = 0; j < nn; j++)
                {
                    float dx = 0.0f, dy = 0.0f, dz = 0.0f, rx = 0.0f, ry = 0.0f, rz = 0.0f;
                    // A return code of 1 is treated as failure and ends the whole read.
                    if (advancedRFunctions.getNodeDisplacements(j + 1, (short)(i + 1), ref dx, ref dy, ref dz, ref rx, ref ry, ref rz) == 1)
                    {
                        return false;
                    }

                    results.NodeDisplacements.Add(new NodeDisplacement(i, j + 1, dx, dy, dz, rx, ry, rz));
                }
                #endregion
            }
            #endregion

            #region node displacement envelope
            // All design-engine sections are skipped when no engine is given, leaving those lists
            // empty.
            if (reinforcement != null)
            {

                for (int i = 0; i < nn; i++)
                {

                    float max_dx = 0, max_dy = 0, max_dz = 0, min_dx = 0, min_dy = 0, min_dz = 0;
                    short max_dx_case = 0, max_dy_case = 0, max_dz_case = 0, min_dx_case = 0, min_dy_case = 0, min_dz_case = 0;
                    int ierror = reinforcement.getEnvelopedNodeDisplacements(i + 1, ref min_dx, ref min_dx_case, ref max_dx, ref max_dx_case, ref min_dy, ref min_dy_case, ref max_dy,
                        ref max_dy_case, ref min_dz, ref min_dz_case, ref max_dz, ref max_dz_case);

                    // Indexes into an existing entry instead of adding, so
                    // NodeDisplacementEnvelopes must already hold at least nn entries, one per
                    // node.
                    results.NodeDisplacementEnvelopes[i].NodeId = i + 1;
                    if (ierror != 1)
                    {
                        // The engine reports governing combinations 1-based; subtracting one
                        // matches the 0-based index stored elsewhere, so a returned 2 means
                        // combination index 1.
                        results.NodeDisplacementEnvelopes[i].Dx.SetExtremes(max_dx, max_dx_case - 1, min_dx, min_dx_case - 1);
                        results.NodeDisplacementEnvelopes[i].Dy.SetExtremes(max_dy, max_dy_case - 1, min_dy, min_dy_case - 1);
                        results.NodeDisplacementEnvelopes[i].Dz.SetExtremes(max_dz, max_dz_case - 1, min_dz, min_dz_case - 1);
                    }
                    else
                    {
                        return false;
                    }

                }
            }
            #endregion

            #region internal forces and moments
            for (int i = 0; i < nl; i++)
            {
                #region element internal forces and moments 
                // Plate forces use the same combination-major layout as displacements, with
                // 1-based area element ids.
                for (int j = 0; j < nae; j++)
                {
                    float mx = 0, my = 0, mxy = 0, ux = 0, uy = 0, uxy = 0;
                    if (advancedRFunctions.getPlateInternalForcesAndMoments(j + 1, (short)(i + 1), ref mx, ref my, ref mxy, ref ux, ref uy, ref uxy) == 1)
                    {
                        return false;
                    }

                    results.AreaElementInternalForcesAndMoments.Add(new ElementInternalForcesAndMoments(i, j + 1, mx, my, mxy, ux, uy, uxy));
                }


                #endregion
            }
            #endregion

            #region Node Reactions
            int nodal_reaction_count = 0;
            // The solver reports its own reaction count, which can differ from the node count;
            // reactions are numbered 1..count within each combination.
            advancedRFunctions.getNumberNodalReactions(ref nodal_reaction_count);
            // With no reactions both envelope lists stay empty.
            if (nodal_reaction_count > 0)
            {
                // Keyed by the node id the solver returns, so each support node gets one envelope
                // per load level, updated across every combination of that level.
                Dictionary<int, NodeReactionEnvelope> serviceEnvelopeResults = new Dictionary<int, NodeReactionEnvelope>();
                Dictionary<int, NodeReactionEnvelope> ultimateEnvelopeResults = new Dictionary<int, NodeReactionEnvelope>();

                for (int i = 0; i < nl; i++)
                {
                    // Indexes into an existing per-combination list, so NodeReactions must already
                    // hold nl lists.
                    var nodalReactions = results.NodeReactions[i];
                    // Capacity only reserves room; the list still grows by Add below.
                    nodalReactions.Capacity = nodal_reaction_count;

                    // Only Service combinations feed the service envelopes; every other LoadLevel
                    // goes to the ultimate envelopes.
                    var envelopeResults = model.LoadCombinations[i].LoadLevel == LoadLevel.Service ? serviceEnvelopeResults : ultimateEnvelopeResults;
                    for (int j = 0; j < nodal_reaction_count; j++)
                    {
                        int reaction_node_id = 0;
                        float fx = 0, fy = 0, fz = 0, mx = 0, my = 0, mz = 0;
                        advancedRFunctions.getNodalReaction(j + 1, (short)(i + 1), ref reaction_node_id, ref fx, ref fy, ref fz, ref mx, ref my, ref mz);
                        var nodeReaction = new NodeReaction(i, reaction_node_id);
                        nodeReaction.SetValues(fx, fy, fz, mx, my, mz);
                        nodalReactions.Add(nodeReaction);

                        NodeReactionEnvelope envelope;
                        // The first reaction seen for a node creates its envelope; later
                        // combinations reuse it.
                        if (!envelopeResults.TryGetValue(reaction_node_id, out envelope))
                        {
                            envelope = new NodeReactionEnvelope();
                            envelopeResults[reaction_node_id] = envelope;
                        }

                        // Update envelope with max/min values
                        envelope.UpdateEnvelopes(fx, fy, fz, mx, my, mz, i); // `i` is the load combination index
                    }
                }

                // Add envelope results to the Results model
                results.NodeReactionEnvelopes_Service.AddRange(serviceEnvelopeResults.OrderBy(x => x.Key).Select(x => x.Value));
                // Sorting by key gives both envelope lists ascending node-id order, independent of
                // the order the solver listed reactions.
                results.NodeReactionEnvelopes_Ultimate.AddRange(ultimateEnvelopeResults.OrderBy(x => x.Key).Select(x => x.Value));


            }
            #endregion

            #region Beam Internal Forces 
            // Beam results fill StiffenerInternalForces, combination-major with 1-based line
            // element ids; the call's return value is not checked.
            for (int i = 0; i < nl; i++)
            {
                for (int j = 0; j < nle; j++)
                {
                    float sec_force_N = 0, seg_force_SY = 0, seg_force_SZ = 0, seg_moment_MX = 0, seg_moment_MY = 0, seg_moment_MZ = 0, torsion = 0, twisting_moment = 0, length = 0, location = 0, length2 = 0, location2 = 0;
                    advancedRFunctions.getBeamInternalForces(j + 1, (short)(i + 1), ref sec_force_N, ref seg_force_SY, ref seg_force_SZ, ref seg_moment_MX, ref seg_moment_MY, ref seg_moment_MZ, ref torsion
                        , ref twisting_moment, ref length, ref location, ref length2, ref location2);
                    results.StiffenerInternalForces.Add(new StiffenerInternalForces(i, j + 1, sec_force_N, seg_force_SY, seg_force_SZ,
                        seg_moment_MX, seg_moment_MY, seg_moment_MZ, torsion, twisting_moment, length, location, length2, location2));
                }
            }
            #endregion

            #region CrossSectional Forces
            // Stored as combination, then row, then two cuts per row, so the entry index is (i*ng
            // + j)*2 + s.
            for (int i = 0; i < nl; i++)
            {
                for (int j = 0; j < ng; j++)
                {
                    for (int s = 0; s < 2; s++)
                    {
                        byte valid = 0;
                        float A = 0, D1 = 0, D2 = 0, L = 0, x = 0, V1 = 0, V2 = 0;
                        // The solver fills V1, V2, x, L in that order, while the constructor below
                        // takes L before V1; keep the two argument lists aligned by name when
                        // editing.
                        advancedRFunctions.getCrossSectionalForces((short)(j + 1), (short)(s + 1), (short)(i + 1), ref valid, ref A, ref D1, ref D2, ref V1, ref V2, ref x, ref L);

                        // The row is stored as its 0-based index j, unlike element ids, and s
                        // selects the SectionCut value 0 or 1.
                        results.CrossSectionalForces.Add(new CrossSectionalForces(i, j, (SectionCut)s, A, D1, D2, L, V1, V2, x));
                    }

                }
            }
            #endregion

            #region Stiffener Flexure Reinforcement Envelopes 
            if (reinforcement != null)
            {
                for (int i = 0; i < nle; i++)
                {
                    float As = 0, Al_max = 0, length = 0, location = 0, Al_min = 0;
                    byte status = 0;
                    short combination = 0;
                    reinforcement.getDesignStiffFlex(i + 1, ref As, ref Al_max, ref combination, ref length, ref location, ref Al_min, ref status);

                    // The raw status byte is cast straight to DesignStatus, so its numbering must
                    // match the enum.
                    results.StiffenerFlexureReinforcementEnvelopes.Add(new StiffenerFlexureReinforcementEnvelope(i + 1, combination - 1, (DesignStatus)status, As, Al_max, Al_min, length, location));
                }
            }
            #endregion

            #region Stiffener Shear Reinforcement Envelopes 
            if (reinforcement != null)
            {

                for (int i = 0; i < nle; i++)
                {

                    float min_rt = 0, max_rt = 0, rt1 = 0, rt2 = 0, rt = 0, at = 0, location_of_reinforce = 0;
                    float shear_value1 = 0, shear_value2 = 0, shear_value3 = 0;
                    short combination = 0, length_reinf = 0;
                    byte exist_flag = 0;

                    reinforcement.getDesignStiffShear(i + 1, ref min_rt, ref combination, ref rt2, ref rt1, ref rt, ref max_rt,
                        ref at, ref length_reinf, ref shear_value1, ref shear_value2, ref shear_value3, ref location_of_reinforce, ref exist_flag);

                    // Both the governing combination and length_reinf are shifted by one to
                    // 0-based values; a returned 0 would become -1.
                    results.StiffenerShearReinforcementEnvelopes.Add(new StiffenerShearReinforcementEnvelope(i + 1, combination - 1, length_reinf - 1, (DesignStatus)exist_flag
                    , min_rt, max_rt, rt2, rt1, rt, at, location_of_reinforce, shear_value1, shear_value2, shear_value3));
                }

            }
            #endregion

            #region Stiffener Torsion Reinforcement Envelopes
            if (reinforcement != null)
            {
                for (int i = 0; i < nle; i++)
                {
                    float t_dol_y = 0, t_top_z = 0;
                    float At_dol_y_judge = 0, At_dol_y_3090 = 0, Av_t_dol_z_judge = 0, Av_t_dol_z_3090 = 0;
                    short combination = 0;
                    byte exist_uls = 0;
                    byte shear_direction = 0;

                    reinforcement.getTorsionNeededStif(i + 1, ref t_dol_y, ref t_top_z, ref combination, ref At_dol_y_judge, ref At_dol_y_3090, ref Av_t_dol_z_judge, ref Av_t_dol_z_3090,
                        ref shear_direction, ref exist_uls);

                    // Status and shear direction bytes are cast directly to their enums; the
                    // combination is shifted to 0-based as above.
                    results.StiffenerTorsionReinforcementEnvelopes.Add(new StiffenerTorsionReinforcementEnvelope(i + 1, combination - 1, (DesignStatus)exist_uls,
                    t_dol_y, t_top_z, At_dol_y_judge, At_dol_y_3090, Av_t_dol_z_judge, Av_t_dol_z_3090, (ShearDirection)shear_direction));
                }
            }
            #endregion

            #region Stiffener Design Summaries 
            if (reinforcement != null)
            {
                for (int i = 0; i < nle; i++)
                {

                    float As_all_max = 0, At_all_max = 0, As_lc_com = 0, At_lc_com = 0, At_all_pri = 0, Av_t_all_pri = 0;
                    byte Av_t_lc_com = 0, sls_rei_nec_all = 0;

                    reinforcement.getSegmentResultsUsage(i + 1, ref As_all_max, ref At_all_max, ref As_lc_com, ref At_lc_com, ref At_all_pri, ref Av_t_all_pri, ref Av_t_lc_com, ref sls_rei_nec_all);


                    // The two byte outputs become the summary's two DesignStatus values; the six
                    // floats pass through in the order the engine fills them.
                    results.StiffenerReinforcementEnvelopeSummary.Add(new StiffenerReinforcementEnvelopeSummary(i + 1, (DesignStatus)Av_t_lc_com, (DesignStatus)sls_rei_nec_all
                    , As_all_max, At_all_max, As_lc_com, At_lc_com, At_all_pri, Av_t_all_pri));
                }
            }
            #endregion

            #region Wall Concrete In Plane Shear Strength Envelopes 
            // These checks come from the analysis solver, not the design engine, so they are read
            // even when reinforcement is null.
            for (int i = 0; i < ng; i++)
            {
                for (int j = 0; j < 2; j++)
                {
                    byte flag0 = 0;
                    short shear_limit_case0 = 0;
                    float Vu0 = 0, Vo10 = 0, ratio0 = 0, phi0 = 0, unused0 = 0;
                    // unused0 is passed to all four trailing slots, so only the solver's last
                    // write to it survives and it is never stored.
                    advancedRFunctions.getParticularPierCheckStatus((short)(i + 1), (short)(j + 1), IN_PLANE_SHEAR_CHECK, ref flag0, ref shear_limit_case0, ref ratio0, ref Vo10, ref Vu0, ref phi0, ref unused0, ref unused0, ref unused0, ref unused0);

                    // Row index is 0-based i and the cut index j maps to SectionCut; the solver's
                    // 1-based limiting case is shifted to 0-based.
                    results.WallConcreteInPlaneShearStrengthEnvelopes.Add(new WallConcreteShearStrengthEnvelope(i, shear_limit_case0 - 1, (SectionCut)j, ratio0, Vo10, Vu0, phi0));
                }
            }
            #endregion

            #region Wall Concrete Out Of Plane Shear Strength Envelopes 
            for (int i = 0; i < ng; i++)
            {
                for (int j = 0; j < 2; j++)
                {

                    byte flag0 = 0;
                    short shear_limit_case0 = 0;
                    float Vu0 = 0, Vo10 = 0, ratio0 = 0, vc10 = 0, unused0 = 0;
                    // Same call as the in-plane check but with the out-of-plane selector; the
                    // sixth output is read into vc10 where the in-plane check reads phi0.
                    advancedRFunctions.getParticularPierCheckStatus((short)(i + 1), (short)(j + 1), OUT_OF_PLANE_SHEAR_CHECK, ref flag0, ref shear_limit_case0, ref ratio0, ref Vo10, ref Vu0, ref vc10, ref unused0, ref unused0, ref unused0, ref unused0);

                    // vc10 fills the constructor slot that receives phi0 for the in-plane
                    // envelopes.
                    results.WallConcreteOutOfPlaneShearStrengthEnvelopes.Add(new WallConcreteShearStrengthEnvelope(i, shear_limit_case0 - 1, (SectionCut)j, ratio0, Vo10, Vu0, vc10));
                }
            }
            #endregion



            #region Plate Flexure Reinforcement Envelopes 
            if (reinforcement != null)
            {
                for (int i = 0; i < nae; i++)
                {

                    byte upper_top_direction_status = 0, upper_bottom_direction_status = 0;
                    short upper_top_direction_governing_load_case = 0, upper_bottom_direction_governing_load_case = 0;
                    byte upper_direction_layout = 0;
                    float upper_top_direction_asx = 0, upper_top_direction_asy = 0, upper_bottom_direction_asx = 0, upper_bottom_direction_asy = 0;

                    float upper_top_direction_reinforcement = 0, upper_bottom_direction_reinforcement = 0;

                    float asx = 0;
                    float asy = 0;

                    // Each plate is queried by a 1-based id cast to short; the engine fills upper
                    // and lower direction areas, governing cases, statuses and the layout byte.
                    reinforcement.getDesignPlate((short)(i + 1), ref upper_direction_layout,
                        ref upper_top_direction_asx, ref upper_top_direction_asy, ref upper_bottom_direction_asx, ref upper_bottom_direction_asy,
                        ref upper_top_direction_governing_load_case, ref upper_top_direction_status,
                        ref upper_top_direction_reinforcement, ref upper_bottom_direction_reinforcement, ref asx, ref asy,
                        ref upper_bottom_direction_governing_load_case, ref upper_bottom_direction_status);

                    // Both governing cases are shifted to 0-based indices and both statuses cast
                    // to DesignStatus, while the layout byte is kept as a raw value.
                    results.PlateFlexureReinforcementEnvelopes.Add(new PlateFlexureReinforcementEnvelope(i + 1, (DesignStatus)upper_top_direction_status, (DesignStatus)upper_bottom_direction_status
                    , upper_top_direction_governing_load_case - 1, upper_bottom_direction_governing_load_case - 1, upper_direction_layout,
                    upper_top_direction_asx, upper_top_direction_asy, upper_bottom_direction_asx, upper_bottom_direction_asy, upper_top_direction_reinforcement, upper_bottom_direction_reinforcement,
                    asx, asy
                    ));

                }

            }
            #endregion

            // Reached only when every checked read returned a code other than 1; unchecked calls
            // cannot cause false.
            return true;
        }

        /// <summary>
        /// Reads the solver messages.
        /// </summary>
        /// <param name="path">The path.</param>
        /// <returns></returns>
        public static IList<MeldaZa.CoreAssets.AppManager.Wall.Solver.Results.OutputMessage> ReadSolverMessages(string path)
        {
            List<MeldaZa.CoreAssets.AppManager.Wall.Solver.Results.OutputMessage> errW = new List<MeldaZa.CoreAssets.AppManager.Wall.Solver.Results.OutputMessage>();

            // The file name comes from OutputFileSet for the Wall output kind and number 22,
            // joined to the given folder.
            var warningFilename = Path.Combine(path, OutputFileSet.BuildFileName(OutputFileKind.Wall, 22));
            // A missing file is not an error; the method then returns an empty list.
            if (File.Exists(warningFilename))
            {
                // Each line of the file, including blank ones, becomes one OutputMessage in file
                // order.
                errW.AddRange(File.ReadAllLines(warningFilename).Select(x => new MeldaZa.CoreAssets.AppManager.Wall.Solver.Results.OutputMessage(x)));
            }

            // Returns a new list each call, so callers may modify it freely.
            return errW;
        }
    }
}
