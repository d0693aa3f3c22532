/*
 * Holds everything a wall report is built from: the input storage model, the solver results and
 * the settings chosen for the report. The constructor derives unit display settings and assigned
 * definitions from the input once, so both stay tied to that one input. Assigning Results builds a
 * converter from the results' reference units to the input model's units. Limits, the cover image,
 * screenshots, the results-limits flag and license info are only stored here for other code to
 * read.
 */
namespace MeldaZa.CoreAssets.AppManager.Wall.Reporting.Model {
  using System;
  using System.Collections.Generic;
  using MeldaZa.CoreAssets.AppManager.Wall.Services;
  using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;
  using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Others;
  using MeldaZa.CoreAssets.AppManager.Wall.Reporting.Model.Misc;
  using MeldaZa.CoreAssets.Units;
  using MeshLoading;
  using Records;
  using App.UnitDisplay;



  public sealed class WallReportingModel {
    private readonly WallStorageModel input;
    private readonly UnitDisplaySettings unitsMetadata;
    private readonly WallAssignedDefinitions assignedDefinitions;
    private WallSolverState results;
    private UnitsConverter resultsUnitsConverter;
    private ElementRanges reporterLimits = new ElementRanges();
    private ElementRanges resultsLimits = new ElementRanges();
    private ReporterImageData coverPageImage;
    private readonly List<ReporterImageData> screenshots = new List<ReporterImageData>();
    private bool useResultsElementAndNodeLimits = false;
    private LicenseInfo generalInfo = new LicenseInfo();


    public WallReportingModel(WallStorageModel input) {
      // A null input throws before anything is derived from it, and the readonly field keeps the
      // same input for the object's life.
      this.input = input ?? throw new ArgumentNullException(nameof(input));
      this.unitsMetadata = new UnitDisplaySettings(input.Units);
      this.assignedDefinitions = new WallAssignedDefinitions(input);
    }


    /// <summary>
    /// Stays null until Results is first set to a non-null value, because only the Results setter
    /// assigns it.
    /// </summary>
    public UnitsConverter ResultsUnitsConverter {
      get => this.resultsUnitsConverter;
      private set => this.resultsUnitsConverter = value;
    }

    #region Modeling

    public WallStorageModel Input => this.input;
    public ElementRanges ReporterLimits {
      get => this.reporterLimits;
      set => this.reporterLimits = value;
    }

    public ElementRanges ResultsLimits {
      get => this.resultsLimits;
      set => this.resultsLimits = value;
    }

    #endregion Modeling

    #region Results

    public WallSolverState Results {
      get => this.results;
      set {
        // The cast to object makes this a reference comparison, so assigning the same instance
        // again does not rebuild the converter.
        if ((object)this.results != value) {
          this.results = value;

          // Assigning null clears the results but leaves the previous converter in place.
          if (value != null) {
            // Converts from the results' reference units into Units, which is the input model's
            // unit set.
            this.ResultsUnitsConverter = new UnitsConverter(value.ReferenceUnits, this.Units);
          }
        }
      }
    }

    #endregion Results

    #region Cover Page

    public ReporterImageData CoverPageImage {
      get => this.coverPageImage;
      set => this.coverPageImage = value;
    }

    #endregion Cover Page

    #region Model Input ScreenShots

    /// <summary>
    /// Only a getter is exposed, so callers add screenshots to this same list instead of replacing
    /// it.
    /// </summary>
    public List<ReporterImageData> Screenshots => this.screenshots;

    #endregion Model Input ScreenShots

    #region General Info

    public LicenseInfo GeneralInfo {
      get => this.generalInfo;
      set => this.generalInfo = value;
    }

    #endregion General Info



    //----- UNIT //----- UNIT //----- UNIT

    public UnitSystem UnitSystem => this.Input.ModelInfo.UnitSystem;
    public bool IsMetric => this.UnitSystem == UnitSystem.SIMetric;
    public bool IsEnglish => this.UnitSystem == UnitSystem.USCustomary;
    /// <summary>
    /// This is the same Input.Units value the constructor hands to UnitDisplaySettings, and the
    /// Results setter uses it as the converter's target.
    /// </summary>
    internal IWallUnits Units => this.Input.Units;

    /// <summary>
    /// Only stored here; nothing in this class reads the flag.
    /// </summary>
    public bool UseResultsElementAndNodeLimits {
      get => this.useResultsElementAndNodeLimits;
      set => this.useResultsElementAndNodeLimits = value;
    }

    public UnitDisplaySettings UnitsMetadata => this.unitsMetadata;

    public WallAssignedDefinitions AssignedDefinitions => this.assignedDefinitions;
  }
}
