/*
 * Shows editor status in four text items separated by separators, and formats the cursor position
 * in the project's length units. UpdateCoordinates stores the last position and writes the
 * formatted text. RefreshCoordinates replays the stored position so the text can be redrawn with
 * the current settings and units. The clear methods blank the text without touching the stored
 * position.
 */
using devDept.Geometry;
using EditorSupport;
using MeldaZa.CoreAssets.Infrastructure.Extensions;
using MeldaZa.CoreAssets.Units.Formatters;
using MeldaZa.Products.Wall.Services;
using System;
using System.Windows;

namespace App.StatusBarUi
{
    internal sealed class StatusBarViewModel : StatusBarItemGroup
    {
        private readonly IWallProjectContext _projectContext;
        private readonly ISettingsManager _settings;
        /// <summary>
        /// Last position passed to UpdateCoordinates. It is null until the first call, so
        /// RefreshCoordinates does nothing before then.
        /// </summary>
        private double? _lastX;
        private double? _lastY;
        /// <summary>
        /// Starting precisions are overwritten from the status-bar settings on every displayed
        /// update.
        /// </summary>
        private readonly IUnitValueFormatter _decimalFormatter = new FloatingPointUnitValueFormatter(4);
        private readonly IUnitValueFormatter _footInchFormatter = new FootInchUnitValueFormatter(32);
        private readonly StatusBarItem _currentCoordinates = new StatusBarItem(){HorizontalAlignment = HorizontalAlignment.Right};
        private readonly StatusBarItem _snappedCoordinates = new StatusBarItem();
        private readonly StatusBarItem _designCode = new StatusBarItem();
        private readonly StatusBarItem _message = new StatusBarItem();


        /// <summary>
        /// The eight width entries match the eight items added below. Separators get Auto, the
        /// design code 125, snapped coordinates 1*, the message 200 and current coordinates 250.
        /// </summary>
        internal StatusBarViewModel(IWallProjectContext projectContext, ISettingsManager settings) : base("Auto,125,Auto,1*,Auto,200,Auto,250")
        {
            _projectContext = projectContext ?? throw new ArgumentNullException(nameof(projectContext));
            _settings = settings ?? throw new ArgumentNullException(nameof(settings));

            Values.AddRange(new StatusBarItem[]
                            {
                                StatusBarItem.Separator,
                                DesignCode,
                                StatusBarItem.Separator,
                                SnappedCoordinates,
                                StatusBarItem.Separator,
                                Message,
                                StatusBarItem.Separator,
                                CurrentCoordinates
                            });

            RefreshIndexes();
        }

        public StatusBarItem CurrentCoordinates
        {
            get { return _currentCoordinates; }
        }

        public StatusBarItem SnappedCoordinates
        {
            get { return _snappedCoordinates; }
        }

        public StatusBarItem DesignCode
        {
            get { return _designCode; }
        }

        public StatusBarItem Message
        {
            get { return _message; }
        }

        public void UpdateCoordinates(double x, double y)
        {
            // Stored before the visibility check, so after ShowCoordinates is turned back on,
            // RefreshCoordinates can show the latest position.
            _lastY = y;
            _lastX = x;
            if (!_settings.StatusBar.ShowCoordinates)
            {
                CurrentCoordinates.Value = string.Empty;
                return;
            }

            _decimalFormatter.Precision = _settings.StatusBar.FloatingPointPrecision;
            _footInchFormatter.Precision = _settings.StatusBar.FootInchPrecision;

            // Uses an exact type comparison. A foot-inch formatter on the model selects the
            // foot-inch formatter; any other type, including a subclass of it, falls back to
            // decimal.
            var formatter = _projectContext.Model.Units.Metadata.DimensionStructureFormatter.GetType() == typeof(FootInchUnitValueFormatter) ? _footInchFormatter : _decimalFormatter;

            // The unit symbol appears once, after both values, giving text shaped like "<x>, <y>
            // <symbol>".
            CurrentCoordinates.Value = formatter.CreateDisplayValue(x) + ", " + formatter.CreateDisplayValue(y) + " " +
                                       _projectContext.Model.Units.Metadata.DimensionStructureSymbol.RoundFormattedSymbol;
        }

        public void RefreshCoordinates()
        {
            if (_lastX.HasValue && _lastY.HasValue)
            {
                UpdateCoordinates(_lastX.Value, _lastY.Value);
            }
        }

        /// <summary>
        /// Clears only the text; the stored position is kept, so a later refresh brings the text
        /// back.
        /// </summary>
        /// <summary>
        /// Clears the message a tool or command left in the status bar.
        /// </summary>
        public void ClearTempMessage()
        {
            Message.Value = string.Empty;
        }

        public void ClearCoordinates()
        {
            CurrentCoordinates.Value = string.Empty;
        }

        public void UpdateCoordinates(Point2D position)
        {
            // A null position clears the text but leaves _lastX and _lastY unchanged, so
            // RefreshCoordinates would show the previous position again.
            if (position == null)
            {
                CurrentCoordinates.Value = string.Empty;
                return;
            }

            UpdateCoordinates(position.X, position.Y);
        }
    }
}
