using System;
using System.Collections.Generic;
using System.Linq;
using MeldaZa.Kernel.CoreAssets.Engine.Wall.DataClasses.Model;

namespace MeldaZa.Kernel.CoreAssets.Engine.Wall.DataClasses.Results
{
    /// <summary>
    /// Represents the three-dimensional sets of forces, stresses, displacements, support reactions,
    /// right of dry rebars/hoops, and crackings for all the walls and all load combinations.
    /// </summary>
    [Serializable]
    public sealed class Results
    {
        /// <summary>
        /// Reads every count from the model, so the model must be fully built before this is
        /// called. A null model throws. Most lists get capacity only and start empty.
        /// NodeDisplacementEnvelopes is filled with one envelope per node, and NodeReactions with
        /// one empty list per combination.
        /// </summary>
        public Results(Model.Model model)
        {
            Int32 loadCombinationsCount = model.LoadCombinations.Count;
            this.SumOfLoadsAtCenterOfGravity = new List<PointLoad>(loadCombinationsCount);
            this.SumOfRactionsAtCenterOfGravity = new List<NodeReaction>(loadCombinationsCount);
            // Capacity for one displacement per node per combination. For example, 3 combinations
            // and 100 nodes reserve 300 entries.
            this.NodeDisplacements = new List<NodeDisplacement>(loadCombinationsCount * model.Nodes.Count);
            // Envelopes are created here, one per node in node order, so index i matches model
            // node i. Their NodeId stays 0 until it is set.
            this.NodeDisplacementEnvelopes = System.Linq.Enumerable.Range(0, model.Nodes.Count).Select(i=> new NodeDisplacementEnvelope()).ToList();
            this.AreaElementInternalForcesAndMoments = new List<ElementInternalForcesAndMoments>(loadCombinationsCount * model.AreaElements.Count);
            // Gives NodeReactions one inner list per combination, in combination order.
            this.InitializeNodeReactions(model);
            this.StiffenerInternalForces = new List<StiffenerInternalForces>(loadCombinationsCount * model.LineElements.Count);
            // Factor 2 allows two section cuts per row in each combination. For example, 4
            // combinations and 10 rows reserve 80.
            this.CrossSectionalForces = new List<CrossSectionalForces>(loadCombinationsCount * model.Rows.Count * 2);
            this.StiffenerFlexureReinforcementEnvelopes = new List<StiffenerFlexureReinforcementEnvelope>(model.LineElements.Count);
            this.StiffenerShearReinforcementEnvelopes = new List<StiffenerShearReinforcementEnvelope>(model.LineElements.Count);
            this.StiffenerTorsionReinforcementEnvelopes = new List<StiffenerTorsionReinforcementEnvelope>(model.LineElements.Count);
            this.StiffenerReinforcementEnvelopeSummary = new List<StiffenerReinforcementEnvelopeSummary>(model.LineElements.Count);
            // Two entries per row, one for each section cut.
            this.WallConcreteInPlaneShearStrengthEnvelopes = new List<WallConcreteShearStrengthEnvelope>(model.Rows.Count * 2);
            this.WallConcreteOutOfPlaneShearStrengthEnvelopes = new List<WallConcreteShearStrengthEnvelope>(model.Rows.Count * 2);
            this.PlateFlexureReinforcementEnvelopes = new List<PlateFlexureReinforcementEnvelope>(model.AreaElements.Count);
        }
        #region Node Results
        /// <summary>
        /// Gets or sets the center of gravity of the structure.
        /// </summary>
        /// <value>The center of gravity of the structure.</value>
        public Model.Node CenterOfGravity { get; set; }

        /// <summary>
        /// Gets the sum of loads at the center of gravity.
        /// </summary>
        /// <value>The sum of forces applied to the structure
        /// at the center of gravity for each load combination.</value>
        public List<PointLoad> SumOfLoadsAtCenterOfGravity { get; }
        
        /// <summary>
        /// The sum of the support reactions to obtain the equilibrium at the center of gravity for each load combination.
        /// </summary>
        public List<NodeReaction> SumOfRactionsAtCenterOfGravity { get; }

        /// <summary>
        /// Gets the sets of node displacement.
        /// </summary>
        /// <value>The displacement sets.</value>
        public List<NodeDisplacement> NodeDisplacements { get; }

        /// <summary>
        /// Gets node envelopes of <see cref="NodeDisplacement"/>.
        /// </summary>
        /// <value>The node displacement envelops.</value>
        public List<NodeDisplacementEnvelope> NodeDisplacementEnvelopes { get; }
        #endregion

        #region Element Results
        /// <summary>
        /// Gets the sets of element internal forces (N and M).
        /// </summary>
        /// <value>The internal forces and moments between elements.</value>
        public List<ElementInternalForcesAndMoments> AreaElementInternalForcesAndMoments { get; }

        /// <summary>
        /// Gets the stiffener internal forces (V and M).
        /// </summary>
        /// <value>The internal forces and moments at the start and end points of each line element.</value>
        public List<StiffenerInternalForces> StiffenerInternalForces { get; }

        /// <summary>
        /// Gets the cross sectional forces.
        /// </summary>
        /// <value>The internal in-plane and out-of-plane cross sectional forces.</value>
        public List<CrossSectionalForces> CrossSectionalForces { get; }

        /// <summary>
        /// Clears the reactions.
        /// </summary>
        /// <param name="model">The model.</param>
        public void InitializeNodeReactions(Model.Model model)
        {
            // Replaces the outer list completely, so any reactions stored earlier are discarded.
            // With zero combinations the list is left empty.
            Int32 loadCombinationsCount = model.LoadCombinations.Count;
            NodeReactions = new List<List<NodeReaction>>();
            for (Int32 i = 0; i < loadCombinationsCount; i++)
            {
                List<NodeReaction> lst = new List<NodeReaction>();
                NodeReactions.Add(lst);
            }
        }

        /// <summary>
        /// Indexed first by combination and then by position in that inner list. The inner lists
        /// start empty.
        /// </summary>
        public List<List<NodeReaction>> NodeReactions { get; private set; } = new List<List<NodeReaction>>();

        /// <summary>
        /// Separate envelope lists for service and ultimate reactions. Both start empty and are not
        /// sized in the constructor.
        /// </summary>
        public List<NodeReactionEnvelope> NodeReactionEnvelopes_Service { get; private set; } = new List<NodeReactionEnvelope>();
        public List<NodeReactionEnvelope> NodeReactionEnvelopes_Ultimate { get; private set; } = new List<NodeReactionEnvelope>();
        #endregion

        /// <summary>
        /// Gets the solver items.
        /// </summary>
        /// <value>The solver items.</value>
        public List<MeldaZa.CoreAssets.AppManager.Wall.Solver.Results.OutputMessage> SolverItems { get; } = new List<MeldaZa.CoreAssets.AppManager.Wall.Solver.Results.OutputMessage>();

        #region Wall Design Results
        /// <summary>
        /// Gets the cracking envelop for all load cases but only if cracking is requested
        /// by setting the cracking index for each wall.
        /// </summary>
        public List<PlateCracking> PlateCrackings { get; } = new List<PlateCracking>();

        /// <summary>
        /// Gets wall concrete in-plane shear strength envelopes
        /// including the corresponding
        /// 1-based object index (row index) and
        /// 1-based load combination index.
        /// </summary>
        /// <value>wall concrete in-plane shear strength envelopes.</value>

        public List<WallConcreteShearStrengthEnvelope> WallConcreteInPlaneShearStrengthEnvelopes { get; }

        /// <summary>
        /// Gets wall concrete out-of-plane shear strength envelopes
        /// including the corresponding
        /// 1-based object index (row index) and
        /// 1-based load combination index.
        /// </summary>
        /// <value>wall concrete out-of-plane shear strength envelopes.</value>
        public List<WallConcreteShearStrengthEnvelope> WallConcreteOutOfPlaneShearStrengthEnvelopes { get; }

        /// <summary>
        /// Gets flexural reinforcement (required and provided) envelopes for walls.
        /// </summary>
        /// <value>The wall reinforcement envelopes.</value>
        public List<PlateFlexureReinforcementEnvelope> PlateFlexureReinforcementEnvelopes { get; }

        /// <summary>
        /// Gets stiffeners flexural reinforcement (required and provided) envelopes.
        /// </summary>
        /// <value>The stiffeners flexural reinforcement envelopes.</value>
        public List<StiffenerFlexureReinforcementEnvelope> StiffenerFlexureReinforcementEnvelopes { get; }

        /// <summary>
        /// Gets stiffeners shear reinforcement (required and provided) envelopes.
        /// </summary>
        /// <value>The stiffeners shear reinforcement envelopes.</value>
        public List<StiffenerShearReinforcementEnvelope> StiffenerShearReinforcementEnvelopes { get; }

        /// <summary>
        /// Gets the stiffeners torsion reinforcement (required and provided) envelopes.
        /// </summary>
        /// <value>The stiffeners torsion reinforcement envelopes.</value>
        public List<StiffenerTorsionReinforcementEnvelope> StiffenerTorsionReinforcementEnvelopes { get; }



        /// <summary>
        /// Gets the reinforcement envelope summaries for walls' stiffeners.
        /// </summary>
        /// <value>The stiffeners reinforcement envelope summaries.</value>
        public List<StiffenerReinforcementEnvelopeSummary> StiffenerReinforcementEnvelopeSummary { get; }
        #endregion

        /// <summary>
        /// Gets or sets a value indicating whether the analysis has been carried out on this instance.
        /// </summary>
        /// <value>
        /// <c>true</c> if the analysis results of this instance have been calculated;
        /// otherwise, <c>false</c>.
        /// </value>
        public Boolean AnalysisDone { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the design has been carried out on this instance.
        /// </summary>
        /// <value>
        /// <c>true</c> if the design results of this instance have been calculated;
        /// otherwise, <c>false</c>.
        /// </value>
        public Boolean DesignDone { get; set; }
    }
}
