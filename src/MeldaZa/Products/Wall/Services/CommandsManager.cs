/*
 * Holds a fixed set of command proxies and refreshes their executable state together. The
 * constructor uses reflection to collect every public instance property whose declared type is
 * exactly IDelegateCommandProxy, reading the proxies the field initializers have already created.
 * RefreshCommands then walks that collected list and asks each proxy to re-evaluate whether it can
 * execute.
 */
namespace MeldaZa.Products.Wall.Services
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;
    using CoreAssets.GUI.DesktopControls;
    using CoreAssets.GUI.DesktopControls.Data;
    using EditorSupport;

    /// <summary>
    /// The setters below assign their fields without raising property-change notifications.
    /// </summary>
    internal sealed class CommandsManager : NotifyPropertyChangedObjectBase, IMainCommands
    {
        /// <summary>
        /// Proxies exposed through get-only properties are readonly and keep the same instance for
        /// the object's lifetime; the others can be replaced through their setters.
        /// </summary>
        private readonly IDelegateCommandProxy _openSettings = new DelegateCommandProxy();
        private IDelegateCommandProxy _undo = new DelegateCommandProxy();
        private IDelegateCommandProxy _redo = new DelegateCommandProxy();
        private IDelegateCommandProxy _save = new DelegateCommandProxy();
        private IDelegateCommandProxy _open = new DelegateCommandProxy();
        private IDelegateCommandProxy _openExamples = new DelegateCommandProxy();
        private IDelegateCommandProxy _new = new DelegateCommandProxy();
        private IDelegateCommandProxy _saveAs = new DelegateCommandProxy();
        private IDelegateCommandProxy _close = new DelegateCommandProxy();
        private IDelegateCommandProxy _cleanReport = new DelegateCommandProxy();
        private IDelegateCommandProxy _addToReport = new DelegateCommandProxy();
        private IDelegateCommandProxy _printExport = new DelegateCommandProxy();
        private IDelegateCommandProxy _openReporter = new DelegateCommandProxy();
        private IDelegateCommandProxy _openResults = new DelegateCommandProxy();
        private IDelegateCommandProxy _changeUnitSystem = new DelegateCommandProxy();
        private readonly IDelegateCommandProxy _activateScope = new DelegateCommandProxy();
        private readonly IDelegateCommandProxy _openDefinitions = new DelegateCommandProxy();
        private readonly IDelegateCommandProxy _openDefinitionsWithParameters = new DelegateCommandProxy();
        private readonly IDelegateCommandProxy _openTemplatesSelector = new DelegateCommandProxy();
        private readonly IDelegateCommandProxy _export = new DelegateCommandProxy();
        /// <summary>
        /// Filled once in the constructor with the proxy instances present at that moment.
        /// </summary>
        private readonly List<IDelegateCommandProxy> _commands = new List<IDelegateCommandProxy>();

        /// <summary>
        /// Field initializers run before this body, so each property read here returns a non-null
        /// proxy. Static properties and properties declared with a derived proxy type are not
        /// matched, while inherited public instance properties of the exact type would be.
        /// </summary>
        public CommandsManager() =>
            this._commands.AddRange(typeof(CommandsManager)
                .GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(a => a.PropertyType == typeof(IDelegateCommandProxy))
                .Select(a => (IDelegateCommandProxy)a.GetValue(this, null)));

        public IDelegateCommandProxy OpenSettings => this._openSettings;

        /// <summary>
        /// Assigning a new proxy here does not update _commands, so RefreshCommands keeps
        /// invalidating the instance collected at construction.
        /// </summary>
        public IDelegateCommandProxy Undo
        {
            get => this._undo;
            set => this._undo = value;
        }

        public IDelegateCommandProxy Redo
        {
            get => this._redo;
            set => this._redo = value;
        }

        public IDelegateCommandProxy Save
        {
            get => this._save;
            set => this._save = value;
        }

        public IDelegateCommandProxy Open
        {
            get => this._open;
            set => this._open = value;
        }

        public IDelegateCommandProxy OpenExamples
        {
            get => this._openExamples;
            set => this._openExamples = value;
        }

        public IDelegateCommandProxy New
        {
            get => this._new;
            set => this._new = value;
        }

        public IDelegateCommandProxy SaveAs
        {
            get => this._saveAs;
            set => this._saveAs = value;
        }

        public IDelegateCommandProxy Close
        {
            get => this._close;
            set => this._close = value;
        }

        public IDelegateCommandProxy AddToReport
        {
            get => this._addToReport;
            set => this._addToReport = value;
        }

        public IDelegateCommandProxy PrintExport
        {
            get => this._printExport;
            set => this._printExport = value;
        }

        public IDelegateCommandProxy OpenReporter
        {
            get => this._openReporter;
            set => this._openReporter = value;
        }

        public IDelegateCommandProxy OpenResults
        {
            get => this._openResults;
            set => this._openResults = value;
        }

        public IDelegateCommandProxy CleanReport
        {
            get => this._cleanReport;
            set => this._cleanReport = value;
        }

        public IDelegateCommandProxy ChangeUnitSystem
        {
            get => this._changeUnitSystem;
            set => this._changeUnitSystem = value;
        }

        /// <summary>
        /// Like OpenSettings, this and the following get-only commands cannot be replaced from
        /// outside.
        /// </summary>
        public IDelegateCommandProxy ActivateScope => this._activateScope;

        public IDelegateCommandProxy OpenDefinitions => this._openDefinitions;

        public IDelegateCommandProxy OpenDefinitionsWithParameters => this._openDefinitionsWithParameters;

        public IDelegateCommandProxy OpenTemplatesSelector => this._openTemplatesSelector;

        public IDelegateCommandProxy Export => this._export;

        /// <summary>
        /// Proxies are invalidated in the order reflection returned the properties, and that order
        /// is not guaranteed, so no handler should depend on another having refreshed first.
        /// </summary>
        public void RefreshCommands() => this._commands.ForEach(a => a.InvalidateCanExecute());
    }
}
