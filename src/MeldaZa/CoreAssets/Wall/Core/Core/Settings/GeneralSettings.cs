/*
 * Holds the wall module's general display settings as a data contract, so a DataContract
 * serializer can write and read them. Defaults come from Init, which runs from both the
 * parameterless constructor and the OnDeserializing hook, so a member missing from saved data
 * keeps its default instead of zero, false or a transparent color.
 */
using System;
using System.Runtime.Serialization;
using System.Windows.Media;

namespace MeldaZa.CoreAssets.Wall.Core.Core.Settings
{
	/// <summary>
	///     RELEASE NOTES:
	///     For now, always add new settings at the end of this list
	/// </summary>
	[DataContract (Namespace = "http://meldaza.org/schemas/xml/spSPL/Wall_10_0_0/", Name = "WallGeneralSettings")]
	public sealed class GeneralSettings
	{
		#region Constructors: Public

		public GeneralSettings ()
		{
			Init ();
		}

		/// <summary>
		/// Copies every setting except the obsolete ContourElementEdgesColor, so that member stays
		/// at its type default in the copy.
		/// </summary>
		public GeneralSettings (GeneralSettings other)
		{
			LabelsColor = other.LabelsColor;
			LabelsSize = other.LabelsSize;
			UseDefaultTextColorForLoadAndRestraintLabels = other.UseDefaultTextColorForLoadAndRestraintLabels;
			GlobalLoadsAndRestraintSize = other.GlobalLoadsAndRestraintSize;
			GlobalNodesAndStiffenersSize = other.GlobalNodesAndStiffenersSize;
			ExtrudeCameraType = other.ExtrudeCameraType;
		}

		#endregion

		#region Public Properties

		/// <summary>
		/// Builds a new instance on each read, so changing the returned object never changes later
		/// defaults.
		/// </summary>
		public static GeneralSettings Default => new GeneralSettings ();

		[DataMember (Order = 1)]
		public Color LabelsColor { get; set; }

		[DataMember (Order = 2)]
		public int LabelsSize { get; set; }

		[DataMember (Order = 10)]
		[Obsolete]
		public Color ContourElementEdgesColor { get; set; }

		[DataMember (Order = 20)]
		public WallCameraType ExtrudeCameraType { get; set; }

		[DataMember (Order = 30)]
		public bool UseDefaultTextColorForLoadAndRestraintLabels { get; set; }

		[DataMember (Order = 40)]
		public double GlobalLoadsAndRestraintSize { get; set; }

		[DataMember (Order = 50)]
		public double GlobalNodesAndStiffenersSize { get; set; }

		#endregion

		#region Private methods

		/// <summary>
		///     Sets new values to all fields (needed when added new settings, otherwise they will be standard c# values)
		/// </summary>
		[OnDeserializing]
		internal void OnDeserializingMethod (StreamingContext context)
		{
			// Runs before any member is read, because the serializer does not call a constructor;
			// members present in the data then overwrite these defaults.
			Init ();
		}

		private void Init ()
		{
			LabelsColor = Color.FromArgb (255, 0, 0, 0);
			LabelsSize = 10;
			ExtrudeCameraType = WallCameraType.Isometric;
			UseDefaultTextColorForLoadAndRestraintLabels = false;
			GlobalLoadsAndRestraintSize = 100;
			GlobalNodesAndStiffenersSize = 100;
		}

		#endregion
	}
}
