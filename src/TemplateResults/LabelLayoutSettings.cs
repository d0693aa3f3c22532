/*
 * Holds how the vertical and horizontal labels are laid out: their order and type, their location
 * on each axis, and how far the edges extend. CopyLabelSettingsFrom fills all of these from a
 * model's info in one call. IsDefined is kept apart and changes only through its own setter.
 */
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;

namespace TemplateResults
{
	internal sealed class LabelLayoutSettings
	{
		/// <summary>
		/// Not touched by CopyLabelSettingsFrom, so a caller that copies settings must set it
		/// separately if needed.
		/// </summary>
		public bool IsDefined
		{
			get
			{
				return this.isDefined;
			}
			set
			{
				this.isDefined = value;
			}
		}

		public double EdgeExtensionVertical
		{
			get
			{
				return this.edgeExtensionVertical;
			}
			set
			{
				this.edgeExtensionVertical = value;
			}
		}

		public double EdgeExtensionHorizontal
		{
			get
			{
				return this.edgeExtensionHorizontal;
			}
			set
			{
				this.edgeExtensionHorizontal = value;
			}
		}

		public LabelOrderAndType VerticalLabelOrderAndType
		{
			get
			{
				return this.verticalLabelOrderAndType;
			}
			set
			{
				this.verticalLabelOrderAndType = value;
			}
		}

		public LabelOrderAndType HorizontalLabelOrderAndType
		{
			get
			{
				return this.horizontalLabelOrderAndType;
			}
			set
			{
				this.horizontalLabelOrderAndType = value;
			}
		}

		public VerticalLocation VerticalLabelsLocation
		{
			get
			{
				return this.verticalLabelsLocation;
			}
			set
			{
				this.verticalLabelsLocation = value;
			}
		}

		public HorizontalLocation HorizontalLabelsLocation
		{
			get
			{
				return this.horizontalLabelsLocation;
			}
			set
			{
				this.horizontalLabelsLocation = value;
			}
		}

		/// <summary>
		/// modelInfo must not be null, since it is read for each of the six values. Those values
		/// overwrite every setting here except IsDefined.
		/// </summary>
		internal void CopyLabelSettingsFrom(global::Wall.Project.IModelInfo modelInfo)
		{
			this.VerticalLabelOrderAndType = modelInfo.VerticalLabelOrderAndType;
			this.HorizontalLabelOrderAndType = modelInfo.HorizontalLabelOrderAndType;
			this.VerticalLabelsLocation = modelInfo.VerticalLabelsLocation;
			this.HorizontalLabelsLocation = modelInfo.HorizontalLabelsLocation;
			this.EdgeExtensionHorizontal = modelInfo.EdgeExtensionHorizontal;
			this.EdgeExtensionVertical = modelInfo.EdgeExtensionVertical;
		}

		private bool isDefined;

		private double edgeExtensionVertical;

		private double edgeExtensionHorizontal;

		private LabelOrderAndType verticalLabelOrderAndType;

		private LabelOrderAndType horizontalLabelOrderAndType;

		private VerticalLocation verticalLabelsLocation;

		private HorizontalLocation horizontalLabelsLocation;
	}
}
