/*
 * Backs the element-range panel of the wall reports, where plates, stiffeners and nodes each get a
 * range row, and a header row joins them in AllRanges for display. A change in any row is
 * forwarded through this view model's RangeChanged event. BuildRangeSelection turns the rows into
 * an ElementRanges value: rows marked AllItems are widened to their full extent, then each pair is
 * clamped so To never exceeds MaxItems and From lies between minimum and To. SetRangeItems and
 * RefreshRanges push explicit values or defaults back into the rows.
 */
using System;
using System.ComponentModel;
using System.Windows;
using MeldaZa.CoreAssets.GUI.Framework;
using MeldaZa.Products.Wall.Views.Reporting;

using Telerik.Windows.Data;
using MeldaZa.CoreAssets.Infrastructure.Extensions;
using MeldaZa.CoreAssets.Localizer;
using MeldaZa.CoreAssets.GUI.Framework.Services;
using Panels;
using Records;
using ReportOutput;
using WallInfrastructure;

namespace App.WallReports
{
    internal sealed class RangesViewModel : ViewModel2<IRangesView>, INotifyPropertyChanged, IViewHost<IRangesView>, RangeViewModel {
        /// <summary>
        /// Fallback bounds used for every element kind when validation fails; minimum is also the
        /// lowest From that clamping allows.
        /// </summary>
        private const int minimum = 1;
        private const int maximum = 100;

        /// <summary>
        /// Backing delegate for RangeChanged, replaced atomically by the custom accessors below.
        /// </summary>
        private EventHandler rangeChanged;
        private Thickness margin = new Thickness(0, 0, 0, 15);
        private bool isEnabled = true;
        private bool isExpanded = true;
        private readonly bool isValidatorSubscribed = true;

        private readonly RangeRowViewModel plateElements;
        private readonly RangeRowViewModel stiffenerElements;
        private readonly RangeRowViewModel nodes;

        private readonly RadObservableCollection<RangeRowViewModel> allRanges = new RadObservableCollection<RangeRowViewModel>();

        public RangesViewModel(Lazy<IRangesView> wrapper, EditorServices.IServiceContainer validationProvider, bool useInvariantCulture)
            : base(wrapper, validationProvider) {

            EnableBindingValidationErrorsHandling = true;

            this.plateElements = new RangeRowViewModel(Strings.StringPlates, useInvariantCulture);
            this.nodes = new RangeRowViewModel(Strings.StringNodes, useInvariantCulture);
            this.stiffenerElements = new RangeRowViewModel(Strings.StringStiffeners, useInvariantCulture);

            // Every row's change is funnelled into OnRangeChanged, so subscribers hear about edits
            // to any of the three rows.
            this.PlateElements.RangeChanged += this.OnAnyRangeChanged;
            this.Nodes.RangeChanged += this.OnAnyRangeChanged;
            this.StiffenerElements.RangeChanged += this.OnAnyRangeChanged;

            // The header row is the first entry of AllRanges; the data rows follow in plates,
            // stiffeners, nodes order, which differs from the nodes-first argument order of
            // ElementRanges.
            ListExtensions.AddRange(this.AllRanges, new[]
                {
                    new RangeRowViewModel("Header", false){ IsHeaderRow = true },
                    this.PlateElements,
                    this.StiffenerElements,
                    this.Nodes
                });
            // Rows are put on their default values before any caller reads them.
            this.RefreshRanges();
        }

        public event EventHandler RangeChanged {
            // Lock-free add: reads the current delegate, combines it with the new handler, and
            // stores the result only if no other thread changed the field meanwhile; otherwise it
            // retries with the newer value.
            add {
                EventHandler handler2;
                EventHandler handler = this.rangeChanged;
                do {
                    handler2 = handler;
                    EventHandler value2 = (EventHandler)Delegate.Combine(handler2, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this.rangeChanged, value2, handler2);
                }
                while (handler != handler2);
            }
            // Same compare-and-swap retry as add, using Delegate.Remove; removing a handler that
            // was never added leaves the list as it was.
            remove {
                EventHandler handler2;
                EventHandler handler = this.rangeChanged;
                do {
                    handler2 = handler;
                    EventHandler value2 = (EventHandler)Delegate.Remove(handler2, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this.rangeChanged, value2, handler2);
                }
                while (handler != handler2);
            }
        }

        public RadObservableCollection<RangeRowViewModel> AllRanges { get { return this.allRanges; } }

        public RangeRowViewModel PlateElements { get { return this.plateElements; } }

        public RangeRowViewModel StiffenerElements { get { return this.stiffenerElements; } }

        public RangeRowViewModel Nodes { get { return this.nodes; } }

        public Thickness Margin {
            get { return this.margin; }
            set {
                // Change notifications are raised only when the value really differs, with the
                // changing event before the assignment and the changed event after it.
                if (this.margin != value) {
                    RaisePropertyChanging(nameof(Margin));
                    this.margin = value;
                    RaisePropertyChanged(nameof(Margin));
                }
            }
        }
        public bool IsEnabled {
            get { return this.isEnabled; }
            set {
                if (this.isEnabled != value) {
                    RaisePropertyChanging(nameof(IsEnabled));
                    this.isEnabled = value;
                    RaisePropertyChanged(nameof(IsEnabled));
                }
            }
        }
        public bool IsExpanded {
            get { return this.isExpanded; }
            set {
                if (this.isExpanded != value) {
                    RaisePropertyChanging(nameof(IsExpanded));
                    this.isExpanded = value;
                    RaisePropertyChanged(nameof(IsExpanded));
                }
            }
        }

        public void RefreshRanges() {
            this.Nodes.SetDefaultValues();
            this.StiffenerElements.SetDefaultValues();
            this.PlateElements.SetDefaultValues();
        }

        public ElementRanges BuildRangeSelection()
        {
            // Invalid input anywhere, in this view model or in any row, discards the row values
            // and yields minimum to maximum (1 to 100) for all three kinds.
            if (!AreRangesValid) {
                return new ElementRanges(minimum, maximum, minimum, maximum, minimum, maximum);
            }

            var rangesData = new ElementRanges(this.Nodes.ItemsFrom, this.Nodes.ItemsTo, 
                                                   this.PlateElements.ItemsFrom, this.PlateElements.ItemsTo, 
                                                   this.StiffenerElements.ItemsFrom, this.StiffenerElements.ItemsTo);
            // The AllItems override runs before clamping, so full-range values also pass through
            // EnsureValues.
            SetAllElementsRange(rangesData);
            EnsureValues(rangesData);

            return rangesData;

            // Clamps To first so From can be bounded by it; for example ItemsFrom 0, ItemsTo 500
            // and MaxItems 120 become To 120 and From max(1, 0) = 1, capped at 120, so 1.
            void EnsureValues(ElementRanges r) {
                r.PlateElementsTo = Math.Min(r.PlateElementsTo, PlateElements.MaxItems);
                r.PlateElementsFrom = Math.Min(Math.Max(minimum, r.PlateElementsFrom), r.PlateElementsTo);

                r.NodesTo = Math.Min(r.NodesTo, Nodes.MaxItems);
                r.NodesFrom = Math.Min(Math.Max(minimum, r.NodesFrom), r.NodesTo);

                r.StiffenerElementsTo = Math.Min(r.StiffenerElementsTo, StiffenerElements.MaxItems);
                r.StiffenerElementsFrom = Math.Min(Math.Max(minimum, r.StiffenerElementsFrom), r.StiffenerElementsTo);
            }

            // Full range is minimum to MaxItems; with MaxItems 0, To is 0 and From becomes min(0,
            // 1) = 0, so an empty kind gives 0 to 0 rather than 1 to 0.
            void SetAllElementsRange(ElementRanges r) {
                if (PlateElements.AllItems) {
                    r.PlateElementsTo = PlateElements.MaxItems;
                    r.PlateElementsFrom = Math.Min(r.PlateElementsTo, minimum);
                }

                if (Nodes.AllItems) {
                    r.NodesTo = Nodes.MaxItems;
                    r.NodesFrom = Math.Min(r.NodesTo, minimum);
                }

                if (StiffenerElements.AllItems) {
                    r.StiffenerElementsTo = StiffenerElements.MaxItems;
                    r.StiffenerElementsFrom = Math.Min(r.StiffenerElementsTo, minimum);
                }
            }
        }

        /// <summary>
        /// The same codeRange flag is handed to all three rows.
        /// </summary>
        public void SetRangeItems(int platesValue, int nodesValue, int stiffenersValues, bool codeRange = false) {
            this.PlateElements.SetValue(platesValue, codeRange);
            this.Nodes.SetValue(nodesValue, codeRange);
            this.StiffenerElements.SetValue(stiffenersValues, codeRange);
        }

        /// <summary>
        /// Explicit interface member that exposes the inherited IsValid through RangeViewModel.
        /// </summary>
        bool RangeViewModel.IsValid => IsValid;

        protected void OnRangeChanged() {
            if (this.isValidatorSubscribed) {
                this.rangeChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Short-circuits: row validity is checked only while every earlier check has passed.
        /// </summary>
        private bool AreRangesValid {
            get {
                bool isRangeValid = IsValid;
                isRangeValid = isRangeValid && PlateElements.IsValid;
                isRangeValid = isRangeValid && Nodes.IsValid;

                return isRangeValid && StiffenerElements.IsValid;
            }
        }
        private void OnAnyRangeChanged(object sender, EventArgs e) => OnRangeChanged();
    }
}
