/*
 * Describes the binary layout of a type-1 result file and reads such files. MatchesNode must run
 * first, setting every flag, value type, class name and the field list from a map XML node.
 * GetContent then walks the file in a fixed order into an OutputContentType1: optional header
 * blocks, element count, IDs, reaction DOFs, then the value table. The content's RowsCount decides
 * how many values are read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using MeldaZa.Kernel.Fem.ResFiles.Output.Interfaces;
using System.Runtime.CompilerServices;

namespace MeldaZa.Kernel.Fem.ResFiles.Output
{
	[Serializable]
	public sealed class OutputMapType1 : IOutputMap
	{
		/// <summary>
		/// Selects the row-count formula in OutputContentType1, and whether the element count is
		/// read before or after the combination data.
		/// </summary>
		public bool IsResultsInformation { get; set; }

		internal bool StoresCombinationCount { get; private set; }

		internal MatsValueType CombinationCountType { get; private set; }

		public bool StoresCombinationPositions { get; private set; }

		internal MatsValueType CombinationPositionsType { get; private set; }

		public bool StoresCenterOfGravity { get; private set; }

		internal MatsValueType CenterOfGravityType { get; private set; }

		internal MatsValueType ElementCountType { get; private set; }

		public bool StoresElementIDs { get; private set; }

		internal MatsValueType ElementIDsValueType { get; private set; }

		public bool StoresReactionDofs { get; private set; }

		public string ElementsClass { get; private set; }

		public int RowsPerElement { get; private set; } = 1;

		public string SubelementsClass { get; private set; } = "Undefined";

		public List<OutputField> Fields { get; private set; }

		public IOutputContent GetContent(string path)
		{
			var outputContentType = new OutputContentType1(this);
			using (var outputFileReader = new OutputFileReader(path))
			{
				if (IsResultsInformation)
				{
					outputContentType.ElementsCount = outputFileReader.ReadCount(ElementCountType);
				}
				if (StoresCombinationCount)
				{
					outputContentType.CombinationCount = outputFileReader.ReadCount(CombinationCountType);
				}
				else
				{
					// Without a stored count there is one combination, so the nested row loops
					// still run once.
					outputContentType.CombinationCount = 1;
				}
				if (StoresCombinationPositions)
				{
					outputContentType.CombinationPositions = outputFileReader.ReadIntValues(CombinationPositionsType, outputContentType.CombinationCount);
				}
				if (StoresCenterOfGravity)
				{
					// The unboxing cast to float succeeds only when CenterOfGravityType is
					// MatsFloat; any other type throws InvalidCastException.
					outputContentType.CenterOfGravity = (from value in outputFileReader.ReadValues(CenterOfGravityType, 3) select (float)value).ToArray<float>();
				}
				if (!IsResultsInformation)
				{
					outputContentType.ElementsCount = outputFileReader.ReadCount(ElementCountType);
				}
				if (StoresElementIDs)
				{
					outputContentType.ElementIDs = outputFileReader.ReadIntValues(ElementIDsValueType, outputContentType.ElementsCount);
				}
				if (StoresReactionDofs)
				{
					for (var i = 0; i < outputContentType.ElementsCount; i++)
					{
						// Each element contributes a node and a DOF, read as two unsigned shorts.
						outputContentType.ReactionDofs.Add(Tuple.Create<int, int>(outputFileReader.ReadShort(), outputFileReader.ReadShort()));
					}
				}
				// All-float maps read the table in one run, while mixed maps read each row field
				// by field with ReadRows. Both give the same row-major Values; 3 fields over 10
				// rows give 30 entries.
				if (Fields.All((OutputField field) => field.ValueType == MatsValueType.MatsFloat))
				{
					// RowsCount uses the counts assigned above, so the table has to be read last.
					outputContentType.Values = outputFileReader.ReadValues(MatsValueType.MatsFloat, Fields.Count * outputContentType.RowsCount);
				}
				else
				{
					outputContentType.Values = outputFileReader.ReadRows((from field in Fields select field.ValueType).ToArray<MatsValueType>(), outputContentType.RowsCount);
				}
			}
			return outputContentType;
		}

		/// <summary>
		/// A missing attribute (a null dereference) or an unparsable value is caught. The user then
		/// sees a Windows Forms error box and false is returned, and the properties set before the
		/// failure keep their new values.
		/// </summary>
		public bool MatchesNode(XmlNode node)
		{
			try
			{
				IsResultsInformation = bool.Parse(node.Attributes["isresultsinformation"].Value);
				StoresCombinationCount = bool.Parse(node.Attributes["storescombinationcount"].Value);
				// Enum names are parsed case-insensitively.
				CombinationCountType = (MatsValueType)Enum.Parse(typeof(MatsValueType), node.Attributes["combinationcounttype"].Value, true);
				StoresCombinationPositions = bool.Parse(node.Attributes["storescombinationpositions"].Value);
				CombinationPositionsType = (MatsValueType)Enum.Parse(typeof(MatsValueType), node.Attributes["combinationpositionstype"].Value, true);
				StoresCenterOfGravity = bool.Parse(node.Attributes["storescenterofgravity"].Value);
				CenterOfGravityType = (MatsValueType)Enum.Parse(typeof(MatsValueType), node.Attributes["centerofgravitytype"].Value, true);
				ElementCountType = (MatsValueType)Enum.Parse(typeof(MatsValueType), node.Attributes["elementcounttype"].Value, true);
				StoresElementIDs = bool.Parse(node.Attributes["storeselementids"].Value);
				StoresReactionDofs = bool.Parse(node.Attributes["storesreactiondofs"].Value);
				ElementIDsValueType = (MatsValueType)Enum.Parse(typeof(MatsValueType), node.Attributes["elementidstype"].Value, true);
				ElementsClass = node.Attributes["elementclass"].Value;
				RowsPerElement = int.Parse(node.Attributes["rowsperelement"].Value);
				SubelementsClass = node.Attributes["subelementsclass"].Value;
				// Fields is replaced on each call; each field node's inner text becomes the title,
				// and its type attribute becomes the value type.
				var xmlNodeList = node.SelectNodes("fields/field");
				Fields = new List<OutputField>();
				foreach (object obj in xmlNodeList)
				{
					var xmlNode = (XmlNode)obj;
					var item = new OutputField
					{
						Title = xmlNode.InnerText,
						ValueType = (MatsValueType)Enum.Parse(typeof(MatsValueType), xmlNode.Attributes["type"].Value, true)
					};
					Fields.Add(item);
				}
				return true;
			}
			catch (Exception ex)
			{
				MessageBox.Show("Importing file map failed: " + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
			return false;
		}
	}
}
