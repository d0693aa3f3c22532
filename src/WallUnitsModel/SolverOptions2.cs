/*
 * Holds eleven wall-solver settings as editable properties and converts them to and from other
 * option objects. Every setter routes through the inherited SetProperty with the property's own
 * name, so edits go through the base class's change handling. One constructor copies all eleven
 * values from any IWallCrackingOptions source, and ToSolverOptions passes this object back out as
 * that same interface. Together they let stored options be copied into this object for editing and
 * then handed back as a new SolverOptions.
 */
using System;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;
namespace WallUnitsModel
{
	 internal sealed class SolverOptions2 : global::MeldaZa.CoreAssets.GUI.DesktopControls.Data.NotifyPropertyChangedObjectBase, global::IEditableSolverOptions, global::SchemaAndOptions.IWallCrackingOptions, global::SchemaAndOptions.IWallAnalysisOptions
	{
		/// <summary>
		/// Builds a SolverOptions from the current values. The explicit cast to
		/// IWallCrackingOptions chooses the SolverOptions constructor that takes that interface,
		/// since this class also implements other interfaces that could match an overload.
		/// </summary>
		public global::MeldaZa.CoreAssets.AppManager.Wall.StorageModel.SolverOptions ToSolverOptions()
		{
			return new global::MeldaZa.CoreAssets.AppManager.Wall.StorageModel.SolverOptions((global::SchemaAndOptions.IWallCrackingOptions)this);
		}

		/// <summary>
		/// Each property below pairs a private backing field with a setter that calls SetProperty.
		/// The string argument must match the property name, so renaming a property means updating
		/// that literal too.
		/// </summary>
		private bool includeSecondOrderEffects;
		public bool IncludeSecondOrderEffects
		{
			get
			{
				return includeSecondOrderEffects;
			}
			set
			{
				SetProperty<bool>(ref includeSecondOrderEffects, value, "IncludeSecondOrderEffects");
			}
		}

		private global::MeldaZa.CoreAssets.AppManager.Wall.StorageModel.RunOption runOption;
		public global::MeldaZa.CoreAssets.AppManager.Wall.StorageModel.RunOption RunOption
		{
			get
			{
				return runOption;
			}
			set
			{
				SetProperty<global::MeldaZa.CoreAssets.AppManager.Wall.StorageModel.RunOption>(ref runOption, value, "RunOption");
			}
		}

		private global::MeldaZa.CoreAssets.AppManager.Wall.StorageModel.MaxAllowedOutOfPlaneDeflectionType maxAllowedOutOfPlaneDeflectionType;
		public global::MeldaZa.CoreAssets.AppManager.Wall.StorageModel.MaxAllowedOutOfPlaneDeflectionType MaxAllowedOutOfPlaneDeflectionType
		{
			get
			{
				return maxAllowedOutOfPlaneDeflectionType;
			}
			set
			{
				SetProperty<global::MeldaZa.CoreAssets.AppManager.Wall.StorageModel.MaxAllowedOutOfPlaneDeflectionType>(ref maxAllowedOutOfPlaneDeflectionType, value, "MaxAllowedOutOfPlaneDeflectionType");
			}
		}

		private double userDefinedMaxAllowedOutOfPlaneDeflection;
		public double UserDefinedMaxAllowedOutOfPlaneDeflection
		{
			get
			{
				return userDefinedMaxAllowedOutOfPlaneDeflection;
			}
			set
			{
				SetProperty<double>(ref userDefinedMaxAllowedOutOfPlaneDeflection, value, "UserDefinedMaxAllowedOutOfPlaneDeflection");
			}
		}

		private global::MeldaZa.CoreAssets.AppManager.Wall.StorageModel.CheckConcreteShearStrength checkConcreteShearStrength;
		public global::MeldaZa.CoreAssets.AppManager.Wall.StorageModel.CheckConcreteShearStrength CheckConcreteShearStrength
		{
			get
			{
				return checkConcreteShearStrength;
			}
			set
			{
				SetProperty<global::MeldaZa.CoreAssets.AppManager.Wall.StorageModel.CheckConcreteShearStrength>(ref checkConcreteShearStrength, value, "CheckConcreteShearStrength");
			}
		}

		private int maxIterations;
		public int MaxIterations
		{
			get
			{
				return maxIterations;
			}
			set
			{
				SetProperty<int>(ref maxIterations, value, "MaxIterations");
			}
		}

		private double minCrackOutOfPlane;
		public double MinCrackOutOfPlane
		{
			get
			{
				return minCrackOutOfPlane;
			}
			set
			{
				SetProperty<double>(ref minCrackOutOfPlane, value, "MinCrackOutOfPlane");
			}
		}

		private double maxCrackOutOfPlane;
		public double MaxCrackOutOfPlane
		{
			get
			{
				return maxCrackOutOfPlane;
			}
			set
			{
				SetProperty<double>(ref maxCrackOutOfPlane, value, "MaxCrackOutOfPlane");
			}
		}

		private double maximumMeshSize;
		public double MaximumMeshSize
		{
			get
			{
				return maximumMeshSize;
			}
			set
			{
				SetProperty<double>(ref maximumMeshSize, value, "MaximumMeshSize");
			}
		}

		private double maxAllowedAspectRatio;
		public double MaxAllowedAspectRatio
		{
			get
			{
				return maxAllowedAspectRatio;
			}
			set
			{
				SetProperty<double>(ref maxAllowedAspectRatio, value, "MaxAllowedAspectRatio");
			}
		}

		private int numberOfSegmentsInCircle;
		public int NumberOfSegmentsInCircle
		{
			get
			{
				return numberOfSegmentsInCircle;
			}
			set
			{
				SetProperty<int>(ref numberOfSegmentsInCircle, value, "NumberOfSegmentsInCircle");
			}
		}
		/// <summary>
		/// Leaves every field at its language default: false for the bool, zero for the numbers,
		/// and the zero value for each enum.
		/// </summary>
		public SolverOptions2()
		{
		}
		/// <summary>
		/// Copies every property this class declares from the source, so the copy holds the same
		/// eleven values. Any new property also needs a line here, or copies will silently keep its
		/// default.
		/// </summary>
		public SolverOptions2(global::SchemaAndOptions.IWallCrackingOptions other)
		{
			// Rejects a null source before reading any property, so no partial copy is ever made.
			if (other == null)
			{
				throw new System.ArgumentNullException("other");
			}
			// Assigns through the property setters rather than the fields, so each copied value
			// passes through SetProperty just as an edit would.
			IncludeSecondOrderEffects = other.IncludeSecondOrderEffects;
			RunOption = other.RunOption;
			MaxAllowedOutOfPlaneDeflectionType = other.MaxAllowedOutOfPlaneDeflectionType;
			UserDefinedMaxAllowedOutOfPlaneDeflection = other.UserDefinedMaxAllowedOutOfPlaneDeflection;
			CheckConcreteShearStrength = other.CheckConcreteShearStrength;
			MaxIterations = other.MaxIterations;
			MaxCrackOutOfPlane = other.MaxCrackOutOfPlane;
			MinCrackOutOfPlane = other.MinCrackOutOfPlane;
			MaximumMeshSize = other.MaximumMeshSize;
			MaxAllowedAspectRatio = other.MaxAllowedAspectRatio;
			NumberOfSegmentsInCircle = other.NumberOfSegmentsInCircle;
		}
	}
}
