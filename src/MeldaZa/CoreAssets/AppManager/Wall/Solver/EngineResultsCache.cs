/*
 * Holds one wall analysis result set both as flat lists and as nested dictionaries for keyed
 * lookup. The constructor passes the kernel Results object to InitEngineResultCache. That method
 * first fills every list, either with new objects built from the source items or with the source
 * items themselves, and then builds each lookup dictionary from those lists. The list properties
 * hand out the internal lists, and the Get methods walk the nested dictionaries one level at a
 * time, returning null when a key at any level is absent. The dictionaries are built only once, so
 * later edits to the lists do not reach the Get methods.
 */
using MeldaZa.CoreAssets.Infrastructure.Extensions;
using MeldaZa.Kernel.CoreAssets.Engine.Wall.DataClasses.Model;
using MeldaZa.Kernel.CoreAssets.Engine.Wall.DataClasses.Results;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MeldaZa.CoreAssets.AppManager.Wall.Solver
{
    /// <summary>
    /// Instances are filled only through the constructor; no member here clears, reloads or
    /// rebuilds the cached data afterwards.
    /// </summary>
    public sealed class EngineResultsCache
    {
        /// <summary>
        /// Each dictionary field starts empty and is replaced by InitEngineResultCache, which
        /// builds it from the lists below. Because that assignment happens in a method rather than
        /// the constructor body, these fields cannot be marked readonly.
        /// </summary>
        private Dictionary<Int32, NodeDisplacementEnvelope> nodeToCombinationIndexToNodeDisplacementEnvelopeDict = new Dictionary<Int32, NodeDisplacementEnvelope>();
        private Dictionary<Int32, Dictionary<Int32, ElementInternalForcesAndMoments>> elementToCombinationIndexToElementInternalForcesAndMomentsDict = new Dictionary<Int32, Dictionary<Int32, ElementInternalForcesAndMoments>>();
        private Dictionary<Int32, Dictionary<Int32, NodeDisplacement>> nodeToCombinationIndexToNodeDisplacementDict = new Dictionary<Int32, Dictionary<Int32, NodeDisplacement>>();
        private Dictionary<Int32, PlateFlexureReinforcementEnvelope> elementToPlateFlexureReinforcementEvelopeDict = new Dictionary<Int32, PlateFlexureReinforcementEnvelope>();
        /// <summary>
        /// The outermost key is the PostCracking flag, so cracking results for both values of that
        /// flag are kept apart under this one field.
        /// </summary>
        private Dictionary<Boolean, Dictionary<Int32, Dictionary<Int32, PlateCracking>>> postCrackingElementToCombinationIndexToPlateCrackingDict = new Dictionary<Boolean, Dictionary<Int32, Dictionary<Int32, PlateCracking>>>();
        private Dictionary<Int32, Dictionary<Int32, Dictionary<SectionCut, CrossSectionalForces>>> elementToCombinationIndexToSectionCutToCrossSectionalForcesDict = new Dictionary<Int32, Dictionary<Int32, Dictionary<SectionCut, CrossSectionalForces>>>();
        /// <summary>
        /// In-plane and out-of-plane envelopes share one type, so they are held in two separate
        /// dictionaries, and GetWallShearEnvelope chooses between them with its flag.
        /// </summary>
        private Dictionary<Int32, Dictionary<SectionCut, WallConcreteShearStrengthEnvelope>> elementToSectionCutToWallConcreteInPlaneShearStrengthEnvelopeDict = new Dictionary<Int32, Dictionary<SectionCut, WallConcreteShearStrengthEnvelope>>();
        private Dictionary<Int32, Dictionary<SectionCut, WallConcreteShearStrengthEnvelope>> elementToSectionCutToWallConcreteOutOfPlaneShearStrengthEnvelopeDict = new Dictionary<Int32, Dictionary<SectionCut, WallConcreteShearStrengthEnvelope>>();
        /// <summary>
        /// These lists are readonly references filled once by AddRange in InitEngineResultCache.
        /// The properties return these same instances, so a caller that adds or removes items
        /// changes the cache's list but not the dictionaries already built from it.
        /// </summary>
        private readonly List<StiffenerInternalForces> stiffenerInternalForces = new List<StiffenerInternalForces>();
        private readonly List<NodeDisplacementEnvelope> nodeDisplacementEnvelopes = new List<NodeDisplacementEnvelope>();
        private readonly List<ElementInternalForcesAndMoments> elementInternalForcesAndMoments = new List<ElementInternalForcesAndMoments>();
        private readonly List<NodeDisplacement> nodeDisplacements = new List<NodeDisplacement>();
        private readonly List<PlateFlexureReinforcementEnvelope> plateFlexureReinforcementEnvelopes = new List<PlateFlexureReinforcementEnvelope>();
        private readonly List<PlateCracking> plateCrackings = new List<PlateCracking>();
        private readonly List<CrossSectionalForces> crossSectionalForces = new List<CrossSectionalForces>();
        private readonly List<WallConcreteShearStrengthEnvelope> wallConcreteOutOfPlaneShearStrengthEnvelopes = new List<WallConcreteShearStrengthEnvelope>();
        private readonly List<WallConcreteShearStrengthEnvelope> wallConcreteInPlaneShearStrengthEnvelopes = new List<WallConcreteShearStrengthEnvelope>();
        private readonly List<StiffenerReinforcementEnvelopeSummary> stiffenerReinforcementEnvelopeSummaries = new List<StiffenerReinforcementEnvelopeSummary>();
        private readonly List<StiffenerTorsionReinforcementEnvelope> stiffenerTorsionReinforcementEnvelopes = new List<StiffenerTorsionReinforcementEnvelope>();
        private readonly List<StiffenerShearReinforcementEnvelope> stiffenerShearReinforcementEnvelopes = new List<StiffenerShearReinforcementEnvelope>();
        private readonly List<StiffenerFlexureReinforcementEnvelope> stiffenerFlexureReinforcementEnvelopes = new List<StiffenerFlexureReinforcementEnvelope>();
        private readonly List<NodeReactionEnvelope> nodeReactionEnvelopes_Ultimate = new List<NodeReactionEnvelope>();
        private readonly List<NodeReactionEnvelope> nodeReactionEnvelopes_Service = new List<NodeReactionEnvelope>();
        /// <summary>
        /// Holds one inner list per source entry. The clone path rebuilds each inner list, while
        /// the non-clone path stores the source's own inner lists.
        /// </summary>
        private readonly List<List<NodeReaction>> nodeReactions = new List<List<NodeReaction>>();
        private readonly List<NodeReaction> sumOfRactionsAtCenterOfGravity = new List<NodeReaction>();
        private readonly List<PointLoad> sumOfLoadsAtCenterOfGravity = new List<PointLoad>();
        /// <summary>
        /// This default Node is always overwritten in InitEngineResultCache, and it becomes null on
        /// either path when the source has no centre of gravity.
        /// </summary>
        private Node centerOfGravity = new Node();

        /// <summary>
        /// With clone false, the cache lists hold the same item objects as result, so a change to
        /// an item made through either side is seen by both. With clone true, every item is
        /// rebuilt. A null result, or a null list inside it, is not checked and throws during
        /// filling.
        /// </summary>
        public EngineResultsCache(MeldaZa.Kernel.CoreAssets.Engine.Wall.DataClasses.Results.Results result, Boolean clone)
        {
            InitEngineResultCache(result, clone);
        }

        /// <summary>
        /// Returns the live internal list rather than a copy. The same applies to every list
        /// property below.
        /// </summary>
        public List<StiffenerInternalForces> StiffenerInternalForces
        {
            get
            {
                return this.stiffenerInternalForces;
            }
        }

        public List<NodeDisplacementEnvelope> NodeDisplacementEnvelopes
        {
            get
            {
                return this.nodeDisplacementEnvelopes;
            }
        }

        public List<ElementInternalForcesAndMoments> AreaElementInternalForcesAndMoments
        {
            get
            {
                return this.elementInternalForcesAndMoments;
            }
        }

        public List<NodeDisplacement> NodeDisplacements
        {
            get
            {
                return this.nodeDisplacements;
            }
        }

        public List<PlateFlexureReinforcementEnvelope> PlateFlexureReinforcementEnvelopes
        {
            get
            {
                return this.plateFlexureReinforcementEnvelopes;
            }
        }

        public List<PlateCracking> PlateCrackings
        {
            get
            {
                return this.plateCrackings;
            }
        }
        public List<CrossSectionalForces> CrossSectionalForces
        {
            get
            {
                return crossSectionalForces;
            }
        }
        public List<WallConcreteShearStrengthEnvelope> WallConcreteOutOfPlaneShearStrengthEnvelopes
        {
            get
            {
                return wallConcreteOutOfPlaneShearStrengthEnvelopes;
            }
        }
        public List<WallConcreteShearStrengthEnvelope> WallConcreteInPlaneShearStrengthEnvelopes
        {
            get
            {
                return wallConcreteInPlaneShearStrengthEnvelopes;
            }
        }

        public List<StiffenerReinforcementEnvelopeSummary> StiffenerReinforcementEnvelopeSummary
        {
            get
            {
                return stiffenerReinforcementEnvelopeSummaries;
            }
        }

        public List<StiffenerTorsionReinforcementEnvelope> StiffenerTorsionReinforcementEnvelopes
        {
            get
            {
                return stiffenerTorsionReinforcementEnvelopes;
            }
        }

        public List<StiffenerShearReinforcementEnvelope> StiffenerShearReinforcementEnvelopes
        {
            get
            {
                return stiffenerShearReinforcementEnvelopes;
            }
        }

        public List<StiffenerFlexureReinforcementEnvelope> StiffenerFlexureReinforcementEnvelopes
        {
            get
            {
                return stiffenerFlexureReinforcementEnvelopes;
            }
        }
        public List<NodeReactionEnvelope> NodeReactionEnvelopes_Ultimate
        {
            get
            {
                return nodeReactionEnvelopes_Ultimate;
            }
        }

        public List<NodeReactionEnvelope> NodeReactionEnvelopes_Service
        {
            get
            {
                return nodeReactionEnvelopes_Service;
            }
        }
        /// <summary>
        /// The outer list keeps the source's outer order, and each inner list keeps its source
        /// order.
        /// </summary>
        public List<List<NodeReaction>> NodeReactions
        {
            get
            {
                return this.nodeReactions;
            }
        }
        public List<NodeReaction> SumOfRactionsAtCenterOfGravity
        {
            get
            {
                return sumOfRactionsAtCenterOfGravity;
            }
        }
        public List<PointLoad> SumOfLoadsAtCenterOfGravity
        {
            get
            {
                return sumOfLoadsAtCenterOfGravity;
            }
        }
        /// <summary>
        /// InitEngineResultCache also uses this setter to store the source's centre. Setting it
        /// later changes no other cached data.
        /// </summary>
        public Node CenterOfGravity
        {
            get
            {
                return centerOfGravity;
            }
            set
            {
                centerOfGravity = value;
            }
        }


        /// <summary>
        /// This is a two-level lookup: the first argument selects an inner dictionary and the
        /// second selects an entry in it. A miss at the outer level returns null directly. A miss
        /// at the inner level also yields null, because TryGetValue leaves the out value at its
        /// default when the key is absent and that result is returned unchecked.
        /// </summary>
        public ElementInternalForcesAndMoments GetElementForces(Int32 elementId, Int32 combinationIndex)
        {
            if (elementToCombinationIndexToElementInternalForcesAndMomentsDict.TryGetValue(elementId, out Dictionary<Int32, ElementInternalForcesAndMoments> combinationIndexToElementInternalForcesAndMomentsDict))
            {
                combinationIndexToElementInternalForcesAndMomentsDict.TryGetValue(combinationIndex, out ElementInternalForcesAndMoments elementInternalForcesAndMoments);
                return elementInternalForcesAndMoments;
            }
            return null;
        }

        /// <summary>
        /// The flag selects the outer dictionary, and the second and third arguments are then tried
        /// in the next two levels. A miss at any of the three levels returns null.
        /// </summary>
        public PlateCracking GetPlateCracking(Int32 elementId, Int32 combinationIndex, Boolean postCracking)
        {
            if (postCrackingElementToCombinationIndexToPlateCrackingDict.TryGetValue(postCracking, out Dictionary<Int32, Dictionary<Int32, PlateCracking>> elementToCombinationIndexToPlateCrackingDict))
            {
                if (elementToCombinationIndexToPlateCrackingDict.TryGetValue(elementId, out Dictionary<Int32, PlateCracking> combinationIndexToPlateCrackingDict))
                {
                    combinationIndexToPlateCrackingDict.TryGetValue(combinationIndex, out PlateCracking plateCracking);
                    return plateCracking;
                }
            }

            return null;
        }

        /// <summary>
        /// This is a single-level lookup. An element with no entry in the flexure envelope list
        /// yields null through TryGetValue's default out value.
        /// </summary>
        public PlateFlexureReinforcementEnvelope GetPlateFlexureEnvelope(Int32 elementId)
        {
            elementToPlateFlexureReinforcementEvelopeDict.TryGetValue(elementId, out PlateFlexureReinforcementEnvelope plateFlexureReinforcementEvelope);
            return plateFlexureReinforcementEvelope;
        }

        /// <summary>
        /// Follows the same two-level pattern as GetElementForces. A missing key at either level
        /// yields null.
        /// </summary>
        public NodeDisplacement GetNodeDisplacement(Int32 nodeId, Int32 combinationIndex)
        {
            if (nodeToCombinationIndexToNodeDisplacementDict.TryGetValue(nodeId, out Dictionary<Int32, NodeDisplacement> combinationIndexToNodeDisplacementDict))
            {
                combinationIndexToNodeDisplacementDict.TryGetValue(combinationIndex, out NodeDisplacement nodeDisplacement);
                return nodeDisplacement;
            }
            return null;
        }

        /// <summary>
        /// Ids at or below zero always return null, because envelopes with such ids are never
        /// entered into this dictionary.
        /// </summary>
        public NodeDisplacementEnvelope GetNodeDisplacementEnvelope(Int32 nodeId)
        {
            nodeToCombinationIndexToNodeDisplacementEnvelopeDict.TryGetValue(nodeId, out NodeDisplacementEnvelope nodeDisplacementEnvelope);
            return nodeDisplacementEnvelope;
        }
        /// <summary>
        /// Both outer levels are probed with TryGetValue in one condition, so a miss at either
        /// level short-circuits to null. Only the SectionCut level goes through the GetValue
        /// extension.
        /// </summary>
        public CrossSectionalForces GetCrossSectionalForces(Int32 elementId, Int32 combinationIndex, SectionCut sectionCut)
        {
            if (elementToCombinationIndexToSectionCutToCrossSectionalForcesDict.TryGetValue(elementId, out Dictionary<Int32, Dictionary<SectionCut, CrossSectionalForces>> loadCombinationIndexToSectionCutToCrossSectionalForcsDict) && loadCombinationIndexToSectionCutToCrossSectionalForcsDict.TryGetValue(combinationIndex, out Dictionary<SectionCut, CrossSectionalForces> sectionCutToCrossSectionalForcsDict))
            {
                return sectionCutToCrossSectionalForcsDict.GetValue(sectionCut);
            }
            return null;
        }
        /// <summary>
        /// When isInPlane is true, the in-plane dictionary is read; otherwise the out-of-plane one
        /// is read. The rest follows the same pattern as GetCrossSectionalForces, with element then
        /// section cut.
        /// </summary>
        public WallConcreteShearStrengthEnvelope GetWallShearEnvelope(Boolean isInPlane, Int32 elementId, SectionCut sectionCut)
        {
            Dictionary<Int32, Dictionary<SectionCut, WallConcreteShearStrengthEnvelope>> elementToSectionCutToWallConcreteShearStrengthEnvelopeDict = isInPlane ? elementToSectionCutToWallConcreteInPlaneShearStrengthEnvelopeDict : elementToSectionCutToWallConcreteOutOfPlaneShearStrengthEnvelopeDict;

            if (elementToSectionCutToWallConcreteShearStrengthEnvelopeDict.TryGetValue(elementId, out Dictionary<SectionCut, WallConcreteShearStrengthEnvelope> sectionCutToWallConcreteShearStrengthEnvelopeDict))
            {
                return sectionCutToWallConcreteShearStrengthEnvelopeDict.GetValue(sectionCut);
            }
            return null;
        }
        /// <summary>
        /// All lists are filled before any dictionary, because the dictionaries are built from the
        /// lists through the public properties. Building the dictionaries first would leave them
        /// empty.
        /// </summary>
        private void InitEngineResultCache(MeldaZa.Kernel.CoreAssets.Engine.Wall.DataClasses.Results.Results result, Boolean clone)
        {
            if (clone)
            {
                // Envelopes whose NodeId is zero or below are dropped from the list in this path
                // only; the non-clone path keeps them in the list.
                this.nodeDisplacementEnvelopes.AddRange(result.NodeDisplacementEnvelopes.Where(a => a.NodeId > 0).Select(a => new NodeDisplacementEnvelope(a)));
                // Each item is passed to its own type's constructor that takes an item of that
                // type, so the cache gets objects separate from the source items.
                this.stiffenerInternalForces.AddRange(result.StiffenerInternalForces.Select(a => new StiffenerInternalForces(a)));
                this.elementInternalForcesAndMoments.AddRange(result.AreaElementInternalForcesAndMoments.Select(a => new ElementInternalForcesAndMoments(a)));
                this.nodeDisplacements.AddRange(result.NodeDisplacements.Select(a => new NodeDisplacement(a)));
                this.plateFlexureReinforcementEnvelopes.AddRange(result.PlateFlexureReinforcementEnvelopes.Select(a => new PlateFlexureReinforcementEnvelope(a)));
                this.plateCrackings.AddRange(result.PlateCrackings.Select(a => new PlateCracking(a)));
                this.crossSectionalForces.AddRange(result.CrossSectionalForces.Select(a => new CrossSectionalForces(a)));
                this.wallConcreteOutOfPlaneShearStrengthEnvelopes.AddRange(result.WallConcreteOutOfPlaneShearStrengthEnvelopes.Select(a => new WallConcreteShearStrengthEnvelope(a)));
                this.wallConcreteInPlaneShearStrengthEnvelopes.AddRange(result.WallConcreteInPlaneShearStrengthEnvelopes.Select(a => new WallConcreteShearStrengthEnvelope(a)));
                this.stiffenerReinforcementEnvelopeSummaries.AddRange(result.StiffenerReinforcementEnvelopeSummary.Select(a => new StiffenerReinforcementEnvelopeSummary(a)));
                this.stiffenerTorsionReinforcementEnvelopes.AddRange(result.StiffenerTorsionReinforcementEnvelopes.Select(a => new StiffenerTorsionReinforcementEnvelope(a)));
                this.stiffenerShearReinforcementEnvelopes.AddRange(result.StiffenerShearReinforcementEnvelopes.Select(a => new StiffenerShearReinforcementEnvelope(a)));
                this.stiffenerFlexureReinforcementEnvelopes.AddRange(result.StiffenerFlexureReinforcementEnvelopes.Select(a => new StiffenerFlexureReinforcementEnvelope(a)));
                this.nodeReactionEnvelopes_Ultimate.AddRange(result.NodeReactionEnvelopes_Ultimate.Select(a => new NodeReactionEnvelope(a)));
                this.nodeReactionEnvelopes_Service.AddRange(result.NodeReactionEnvelopes_Service.Select(a => new NodeReactionEnvelope(a)));
                // Both levels are rebuilt: every inner list becomes a new List of newly
                // constructed NodeReaction objects.
                this.nodeReactions.AddRange(result.NodeReactions.Select(a => a.Select(b => new NodeReaction(b)).ToList()));
                this.sumOfRactionsAtCenterOfGravity.AddRange(result.SumOfRactionsAtCenterOfGravity.Select(a => new NodeReaction(a)));
                // PointLoad is rebuilt from its six components Px, Py, Pz, Mx, My and Mz, instead
                // of from the item itself.
                this.sumOfLoadsAtCenterOfGravity.AddRange(result.SumOfLoadsAtCenterOfGravity.Select(a => new PointLoad(a.Px, a.Py, a.Pz, a.Mx, a.My, a.Mz)));
                // Only X, Y and Z are carried into the new Node. A null source centre stays null.
                this.CenterOfGravity = result.CenterOfGravity != null ? new Node(result.CenterOfGravity.X, result.CenterOfGravity.Y, result.CenterOfGravity.Z) : null;
            }
            else
            {
                // Only the list containers are new here; every item object is shared with result.
                this.nodeDisplacementEnvelopes.AddRange(result.NodeDisplacementEnvelopes);
                this.stiffenerInternalForces.AddRange(result.StiffenerInternalForces);
                this.elementInternalForcesAndMoments.AddRange(result.AreaElementInternalForcesAndMoments);
                this.nodeDisplacements.AddRange(result.NodeDisplacements);
                this.plateFlexureReinforcementEnvelopes.AddRange(result.PlateFlexureReinforcementEnvelopes);
                this.plateCrackings.AddRange(result.PlateCrackings);
                this.crossSectionalForces.AddRange(result.CrossSectionalForces);
                this.wallConcreteOutOfPlaneShearStrengthEnvelopes.AddRange(result.WallConcreteOutOfPlaneShearStrengthEnvelopes);
                this.wallConcreteInPlaneShearStrengthEnvelopes.AddRange(result.WallConcreteInPlaneShearStrengthEnvelopes);
                this.stiffenerReinforcementEnvelopeSummaries.AddRange(result.StiffenerReinforcementEnvelopeSummary);
                this.stiffenerTorsionReinforcementEnvelopes.AddRange(result.StiffenerTorsionReinforcementEnvelopes);
                this.stiffenerShearReinforcementEnvelopes.AddRange(result.StiffenerShearReinforcementEnvelopes);
                this.stiffenerFlexureReinforcementEnvelopes.AddRange(result.StiffenerFlexureReinforcementEnvelopes);
                this.nodeReactionEnvelopes_Ultimate.AddRange(result.NodeReactionEnvelopes_Ultimate);
                this.nodeReactionEnvelopes_Service.AddRange(result.NodeReactionEnvelopes_Service);
                // The source's inner lists themselves are added, so adding to or removing from
                // them on either side is visible to both.
                this.nodeReactions.AddRange(result.NodeReactions);
                this.sumOfRactionsAtCenterOfGravity.AddRange(result.SumOfRactionsAtCenterOfGravity);
                this.sumOfLoadsAtCenterOfGravity.AddRange(result.SumOfLoadsAtCenterOfGravity);
                // The same Node reference is stored, which may be null.
                this.CenterOfGravity = result.CenterOfGravity;
            }
            // NodeId above zero is filtered again here, which matters for the non-clone path,
            // where the list still contains the other envelopes. ToDictionary throws
            // ArgumentException if two of the kept envelopes share a NodeId.
            this.nodeToCombinationIndexToNodeDisplacementEnvelopeDict = this.NodeDisplacementEnvelopes.Where(a => a.NodeId > 0).ToDictionary(a => a.NodeId);
            // Groups by CombinationIndex, then keys each group by ElementId. For example, items
            // (combination 1, element 7) and (combination 2, element 7) give outer keys 1 and 2,
            // each holding element 7. Two items with the same ElementId in one combination throw
            // ArgumentException.
            this.elementToCombinationIndexToElementInternalForcesAndMomentsDict = this.AreaElementInternalForcesAndMoments.GroupBy(a => a.CombinationIndex).ToDictionary(a => a.Key, a => a.ToDictionary(b => b.ElementId));
            // Built the same way as the element forces: grouped by CombinationIndex, then keyed by
            // NodeId, and a repeated NodeId within one combination throws.
            this.nodeToCombinationIndexToNodeDisplacementDict = this.NodeDisplacements.GroupBy(a => a.CombinationIndex).ToDictionary(a => a.Key, a => a.ToDictionary(b => b.NodeId));
            // At most one envelope per ElementId is allowed; a repeated ElementId throws
            // ArgumentException.
            this.elementToPlateFlexureReinforcementEvelopeDict = this.PlateFlexureReinforcementEnvelopes.ToDictionary(a => a.ElementId);
            // Three levels: grouped by PostCracking, then by CombinationIndex, then keyed by
            // ElementId. A flag value with no items gets no outer key, so lookups for it return
            // null.
            this.postCrackingElementToCombinationIndexToPlateCrackingDict = this.PlateCrackings.GroupBy(a => a.PostCracking).ToDictionary
            (
                a => a.Key,
                a => a.GroupBy(b => b.CombinationIndex).ToDictionary(b => b.Key, b => b.ToDictionary(c => c.ElementId))
            );
            // The outer key is LoadCombinationIndex, the middle key is Row, and the inner key is
            // SectionCut. Because SectionCut is a dictionary key, its equality and hashing decide
            // matches, and two items with an equal SectionCut under the same index and Row throw
            // ArgumentException.
            this.elementToCombinationIndexToSectionCutToCrossSectionalForcesDict = this.CrossSectionalForces
                .GroupBy(a => a.LoadCombinationIndex)
                .ToDictionary
                (
                    a => a.Key,
                    a => a.GroupBy(b => b.Row).ToDictionary(b => b.Key, b => b.ToDictionary(c => c.SectionCut))
                );
            // Keyed by Row, then by SectionCut. A repeated SectionCut within one Row throws
            // ArgumentException.
            this.elementToSectionCutToWallConcreteInPlaneShearStrengthEnvelopeDict = this.WallConcreteInPlaneShearStrengthEnvelopes
               .GroupBy(a => a.Row)
               .ToDictionary
               (
                   a => a.Key,
                   a => a.ToDictionary(b => b.SectionCut)
               );
            // Same shape as the in-plane dictionary, built from the out-of-plane list, with the
            // same duplicate rule.
            this.elementToSectionCutToWallConcreteOutOfPlaneShearStrengthEnvelopeDict = this.WallConcreteOutOfPlaneShearStrengthEnvelopes
                .GroupBy(a => a.Row)
                .ToDictionary
                (
                    a => a.Key,
                    a => a.ToDictionary(b => b.SectionCut)
                );
        }
    }
}
