/*
 * Collects, once at construction, the labels of definitions that a wall storage model actually
 * uses: plate, stiffener, concrete, reinforcement, cracking coefficient, design criteria, support
 * and spring labels. The constructor runs every collector in a fixed order. Each collector fills
 * one of ten string sets, which the properties expose directly as live, mutable sets. Null, empty
 * and whitespace labels are skipped throughout. Plates, concrete, reinforcement and plate design
 * criteria are all-or-nothing: if any collected label has no matching definition label, that set
 * stays empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;

namespace MeldaZa.CoreAssets.AppManager.Wall.Reporting.Model.Misc
{
    /// <summary>
    /// Represents the assigned definitions for various building components.
    /// </summary>
    public sealed class WallAssignedDefinitions
    {
        /// <summary>
        /// The model is read only during construction, so later changes to it are not reflected in
        /// the sets.
        /// </summary>
        private readonly WallStorageModel _model;
        /// <summary>
        /// Each set uses default string equality, so labels that differ only in case count as
        /// distinct entries.
        /// </summary>
        private readonly ISet<string> _plates = new HashSet<string>();
        private readonly ISet<string> _stiffeners = new HashSet<string>();
        private readonly ISet<string> _concrete = new HashSet<string>();
        private readonly ISet<string> _reinforcement = new HashSet<string>();
        private readonly ISet<string> _plateCrackingCoefficients = new HashSet<string>();
        private readonly ISet<string> _plateDesignCriteria = new HashSet<string>();
        private readonly ISet<string> _stiffenerCrackingCoefficient = new HashSet<string>();
        private readonly ISet<string> _stiffenerDesignCriteria = new HashSet<string>();
        private readonly ISet<string> _supports = new HashSet<string>();
        private readonly ISet<string> _springs = new HashSet<string>();

        /// <summary>
        /// Initializes a new instance of the <see cref="WallAssignedDefinitions"/> class.
        /// </summary>
        /// <param name="model">The wall storage model.</param>
        public WallAssignedDefinitions(WallStorageModel model)
        {
            // Null is rejected before collection starts, since every collector reads the model.
            _model = model ?? throw new ArgumentNullException(nameof(model));
            AssignDefinitions();
        }

        /// <summary>
        /// Gets the assigned plates.
        /// </summary>
        public ISet<string> Plates => _plates;

        /// <summary>
        /// Gets the assigned stiffeners.
        /// </summary>
        public ISet<string> Stiffeners => _stiffeners;

        /// <summary>
        /// Gets the assigned concrete.
        /// </summary>
        public ISet<string> Concrete => _concrete;

        /// <summary>
        /// Gets the assigned reinforcement.
        /// </summary>
        public ISet<string> Reinforcement => _reinforcement;

        /// <summary>
        /// Gets the assigned plate cracking coefficients.
        /// </summary>
        public ISet<string> PlateCrackingCoefficients => _plateCrackingCoefficients;

        /// <summary>
        /// Gets the assigned plate design criteria.
        /// </summary>
        public ISet<string> PlateDesignCriteria => _plateDesignCriteria;

        /// <summary>
        /// Gets the assigned stiffener cracking coefficient.
        /// </summary>
        public ISet<string> StiffenerCrackingCoefficient => _stiffenerCrackingCoefficient;

        /// <summary>
        /// Gets the assigned stiffener design criteria.
        /// </summary>
        public ISet<string> StiffenerDesignCriteria => _stiffenerDesignCriteria;

        /// <summary>
        /// Gets the assigned supports.
        /// </summary>
        public ISet<string> Supports => _supports;

        /// <summary>
        /// Gets the assigned springs.
        /// </summary>
        public ISet<string> Springs => _springs;

        private void AssignDefinitions()
        {
            AssignPlates();
            // Stiffener labels come from linear objects, and objects whose Assignments is null are
            // skipped by the null-conditional access. This step must run before
            // AssignStiffenerDesignCriteria, which filters stiffener definitions by this set.
            Stiffeners.UnionWith(_model.LinearObjects.Where(a => !string.IsNullOrWhiteSpace(a.Assignments?.StiffenerLabel)).Select(a => a.Assignments.StiffenerLabel).ToHashSet());
            AssignConcrete();
            AssignReinforcement();
            // Cracking coefficient labels are taken from every plate definition, whether or not a
            // plate uses it. They are not checked against any definition list.
            PlateCrackingCoefficients.UnionWith(_model.PlateDefinitions.Where(a => !string.IsNullOrWhiteSpace(a.CrackingCoefficientsLabel)).Select(a => a.CrackingCoefficientsLabel).ToHashSet());
            AssignPlateDesignCriteria();
            StiffenerCrackingCoefficient.UnionWith(_model.StiffenerDefinitions.Where(a => !string.IsNullOrWhiteSpace(a.CrackingCoefficientsLabel)).Select(a => a.CrackingCoefficientsLabel).ToHashSet());
            AssignStiffenerDesignCriteria();
            AssignSupports();
            AssignSprings();
        }

        private void AssignSupports()
        {
            // Support labels from nodes and linear objects are merged by Union, which also removes
            // duplicates, and blanks are filtered after the merge. For example, node labels S1 and
            // S1 plus a linear object label S1 give a single S1.
            var supports = _model.Nodes.Select(a => a.Assignments.SupportLabel).Union(_model.LinearObjects.Select(a => a.Assignments.SupportLabel)).Where(a => !string.IsNullOrWhiteSpace(a)).ToHashSet();
            Supports.UnionWith(supports);
        }

        private void AssignSprings()
        {
            var springs = _model.Nodes.Where(a => !string.IsNullOrWhiteSpace(a.Assignments.SpringLabel)).Select(a => a.Assignments.SpringLabel).ToHashSet();
            Springs.UnionWith(springs);
        }

        private void AssignStiffenerDesignCriteria()
        {
            // Only definitions whose Label is among the collected stiffener labels contribute, so
            // criteria of unused stiffeners are left out. The result is not checked against any
            // criteria definitions.
            var stiffenerDefinitions = _model.StiffenerDefinitions.Where(a => Stiffeners.Contains(a.Label)).Where(a => !string.IsNullOrWhiteSpace(a.DesignCriteriaLabel)).Select(a => a.DesignCriteriaLabel).ToHashSet();
            StiffenerDesignCriteria.UnionWith(stiffenerDefinitions);
        }

        private void AssignPlates()
        {
            List<string> plates = _model.Plates.Where(a => !string.IsNullOrWhiteSpace(a.Assignments.PlateLabel)).Select(a => a.Assignments.PlateLabel).Distinct().ToList();
            var assigned = new HashSet<string>(_model.PlateDefinitions.Select(a => a.Label));
            // This check is all-or-nothing: if plates use P1 and P2 but only P1 is defined,
            // nothing is added. An empty label list passes All and adds nothing.
            if (plates.All(assigned.Contains))
            {
                Plates.UnionWith(plates);
            }
        }

        private void AssignConcrete()
        {
            List<string> plateConcretes = _model.PlateDefinitions.Where(a => !string.IsNullOrWhiteSpace(a.ConcreteLabel)).Select(a => a.ConcreteLabel).ToList();
            // Concrete labels from plate and stiffener definitions are pooled and checked
            // together, so one undefined label from either side leaves Concrete empty.
            plateConcretes.AddRange(_model.StiffenerDefinitions.Where(a => !string.IsNullOrWhiteSpace(a.ConcreteLabel)).Select(a => a.ConcreteLabel));
            plateConcretes = plateConcretes.Distinct().ToList();

            // Each pooled label must exactly equal the Label of some ConcreteDefinitions entry.
            if (plateConcretes.All(a => _model.ConcreteDefinitions.Select(b => b.Label).Contains(a)))
            {
                Concrete.UnionWith(plateConcretes);
            }
        }

        private void AssignReinforcement()
        {
            List<string> plateReinforcement = _model.PlateDefinitions.Where(a => !string.IsNullOrWhiteSpace(a.ReinforcementLabel)).Select(a => a.ReinforcementLabel).ToList();
            // Uses the same pooling and all-or-nothing check as concrete, but against
            // ReinforcementDefinitions.
            plateReinforcement.AddRange(_model.StiffenerDefinitions.Where(a => !string.IsNullOrWhiteSpace(a.ReinforcementLabel)).Select(a => a.ReinforcementLabel));
            plateReinforcement = plateReinforcement.Distinct().ToList();

            if (plateReinforcement.All(a => _model.ReinforcementDefinitions.Select(b => b.Label).Contains(a)))
            {
                Reinforcement.UnionWith(plateReinforcement);
            }
        }

        private void AssignPlateDesignCriteria()
        {
            List<string> plateDesignCriteria = _model.PlateDefinitions.Where(a => !string.IsNullOrWhiteSpace(a.DesignCriteriaLabel)).Select(a => a.DesignCriteriaLabel).ToList();
            plateDesignCriteria = plateDesignCriteria.Distinct().ToList();

            // Only plate definitions feed this check. A single criteria label missing from
            // PlateDesignCriteriaDefinitions leaves PlateDesignCriteria empty.
            if (plateDesignCriteria.All(a => _model.PlateDesignCriteriaDefinitions.Select(b => b.Label).Contains(a)))
            {
                PlateDesignCriteria.UnionWith(plateDesignCriteria);
            }
        }
    }
}
