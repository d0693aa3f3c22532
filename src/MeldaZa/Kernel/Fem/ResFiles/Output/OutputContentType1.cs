/*
 * Holds the decoded content of one type-1 result file and renders it as text.
 * OutputMapType1.GetContent fills the counts, the optional header arrays and the flat Values
 * array. RowsCount, derived from those counts, fixes how many rows Values holds. ReadFrom and
 * WriteTo both slice rows out of Values through GetRow.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MeldaZa.Kernel.Fem.ResFiles.Output.Interfaces;
using System.Runtime.CompilerServices;

namespace MeldaZa.Kernel.Fem.ResFiles.Output
{
	[Serializable]
	public sealed class OutputContentType1 : IOutputContent
	{
		/// <summary>
		/// One (node, DOF) pair per element, filled from two shorts each when the map stores
		/// reaction DOFs.
		/// </summary>
		public List<Tuple<int, int>> ReactionDofs { get; set; } = new List<Tuple<int, int>>();

		public int CombinationCount { get; set; }

		public int[]? CombinationPositions { get; set; }

		public float[]? CenterOfGravity { get; set; }

		public int ElementsCount { get; set; }

		public int[]? ElementIDs { get; set; }

		/// <summary>
		/// Row-major: row r occupies Fields.Count consecutive entries starting at r * Fields.Count.
		/// </summary>
		public object[] Values { get; set; }

		public IOutputMap Map => map;


		private readonly OutputMapType1 map;

		public int RowsCount
		{
			get
			{
				if (!map.IsResultsInformation)
				{
					// Example: 2 combinations, 5 elements and 3 rows per element give 30 rows; the
					// clamp turns a negative product, such as one from a -1 end-of-file count,
					// into 0.
					return Math.Max(0, ElementsCount * CombinationCount * map.RowsPerElement);
				}
				// Results-information files use a fixed-shape count instead: 4 elements and 1
				// combination give 50 + 12 + 4 = 66 rows.
				return 50 + 3 * ElementsCount + 4 * CombinationCount;
			}
		}

		internal OutputContentType1(OutputMapType1 map)
		{
			this.map = map;
		}

		/// <summary>
		/// The element and values columns are always present; the combination and subelement
		/// columns are added only when there is more than one of each, matching BuildRow and
		/// BuildHeader.
		/// </summary>
		private int GetColumnCount()
		{
			var num = 2;
			if (CombinationCount > 1)
			{
				num++;
			}
			if (map.RowsPerElement > 1)
			{
				num++;
			}
			return num;
		}

		/// <summary>
		/// Fills cells in the order GetColumnCount counts them, writing indices 1-based. The
		/// element cell takes the stored ID when the map keeps element IDs, and the whole value
		/// sequence goes into the last cell.
		/// </summary>
		private object?[] BuildRow(int combinationIndex, int elementIndex, int subelementIndex,
			IEnumerable<object?> values)
		{
			var array = new object?[GetColumnCount()];
			var num = 0;
			if (CombinationCount > 1)
			{
				array[num++] = combinationIndex + 1;
			}
			if (map.StoresElementIDs)
			{
				array[num++] = ElementIDs![elementIndex];
			}
			else
			{
				array[num++] = elementIndex + 1;
			}
			if (map.RowsPerElement > 1)
			{
				array[num++] = subelementIndex + 1;
			}
			array[num++] = values;
			return array;
		}

		private object[] BuildHeader()
		{
			var array = new object[GetColumnCount()];
			var num = 0;
			if (CombinationCount > 1)
			{
				array[num] = "!Combination";
				num++;
			}
			array[num] = "!" + map.ElementsClass;
			num++;
			if (map.RowsPerElement > 1)
			{
				array[num] = "!" + map.SubelementsClass;
				num++;
			}
			array[num] = (from field in map.Fields select field.Title).ToArray<string>();
			return array;
		}

		/// <summary>
		/// Writes rather than reads: it overwrites path with the named header values followed by
		/// the table. Each optional block is emitted only when the map says the file stores it.
		/// </summary>
		public void ReadFrom(string path, OutputFile file)
		{
			OutputTextWriter outputTextWriter = new OutputTextWriter();
			outputTextWriter.WriteNamedValue("Title", file.Title);
			outputTextWriter.WriteNamedValue("FileName", file.FileName);
			if (this.map.StoresCombinationCount)
			{
				outputTextWriter.WriteNamedValue("Combination #", this.CombinationCount);
			}
			if (this.map.StoresCombinationPositions)
			{
				outputTextWriter.WriteNamedValue("Combinations Positions", "");
				outputTextWriter.WriteJoined(new object[]
				{
					this.CombinationPositions
				});
			}
			if (this.map.StoresCenterOfGravity)
			{
				outputTextWriter.WriteNamedValue("Center of Gravity", "");
				outputTextWriter.WriteJoined(new object[]
				{
					this.CenterOfGravity
				});
			}
			outputTextWriter.WriteNamedValue(this.map.ElementsClass + " #", this.ElementsCount);
			if (this.map.StoresElementIDs)
			{
				outputTextWriter.WriteNamedValue(this.map.ElementsClass + " IDs", "");
				outputTextWriter.WriteJoined(new object[]
				{
					this.ElementIDs
				});
			}
			if (this.map.StoresReactionDofs)
			{
				outputTextWriter.WriteJoined(new object[]
				{
					"Node",
					"DOF"
				});
				foreach (Tuple<int, int> tuple in this.ReactionDofs)
				{
					outputTextWriter.WriteJoined(new object[]
					{
						tuple.Item1,
						tuple.Item2
					});
				}
			}
			if (this.map.IsResultsInformation)
			{
				outputTextWriter.WriteJoined(new object[]
				{
					"Info",
					"Value"
				});
			}
			else
			{
				outputTextWriter.WriteJoined(BuildHeader());
			}
			// One running row index serves all the loops, so the loop order combination, element,
			// subelement must match the order in which rows sit in Values.
			var i = 0;
			if (this.map.IsResultsInformation)
			{
				while (i < this.Values.Length)
				{
					outputTextWriter.WriteJoined(new object[]
					{
						i + 1,
						GetRow(i)
					});
					i++;
				}
			}
			else
			{
				for (var j = 0; j < this.CombinationCount; j++)
				{
					for (var k = 0; k < this.ElementsCount; k++)
					{
						for (var l = 0; l < this.map.RowsPerElement; l++)
						{
							outputTextWriter.WriteJoined(BuildRow(j, k, l, GetRow(i)));
							i++;
						}
					}
				}
			}
			File.WriteAllLines(path, outputTextWriter.Text);
		}

		/// <summary>
		/// Sums the expected binary size from the map's value types and the current counts; a
		/// MatsLong element count plus two float fields over 10 rows gives 4 + 8 * 10 = 84 bytes.
		/// </summary>
		public long GetByteLength()
		{
			var outputMapType = (OutputMapType1)Map;
			var num = 0;
			if (outputMapType.StoresCombinationCount)
			{
				num += OutputFileReader.GetValueSize(outputMapType.CombinationCountType);
			}
			if (outputMapType.StoresCombinationPositions)
			{
				num += OutputFileReader.GetValueSize(outputMapType.CombinationPositionsType) * this.CombinationCount;
			}
			if (outputMapType.StoresCenterOfGravity)
			{
				num += OutputFileReader.GetValueSize(outputMapType.CenterOfGravityType) * 3;
			}
			num += (OutputFileReader.GetValueSize(outputMapType.ElementCountType) + outputMapType.Fields.Sum((OutputField field) => OutputFileReader.GetValueSize(field.ValueType)) * this.RowsCount);
			if (outputMapType.StoresElementIDs)
			{
				num += OutputFileReader.GetValueSize(outputMapType.ElementIDsValueType) * this.ElementsCount;
			}
			if (outputMapType.StoresReactionDofs)
			{
				num += OutputFileReader.ShortSize * 2 * this.ElementsCount;
			}
			return num;
		}

		/// <summary>
		/// Compact form: a "$number name" line with the field titles, then each row labelled "#n".
		/// Repeated calls on one path accumulate, because an existing file is appended to.
		/// </summary>
		public void WriteTo(string path, OutputFile file)
		{
			var outputTextWriter = new OutputTextWriter();
			outputTextWriter.WriteJoined(new object[]
			{
				string.Format("${0} {1}", file.FileNumber, file.FileName),
				(from field in this.map.Fields
				select field.Title).ToArray<string>()
			});
			var num = 0;
			var j = 0;
			if (this.map.IsResultsInformation)
			{
				while (j < this.Values.Length)
				{
					outputTextWriter.WriteJoined(new object[]
					{
						string.Format("#{0}", j + 1),
						GetRow(num)
					});
					num++;
					j++;
				}
			}
			else
			{
				for (var k = 0; k < this.CombinationCount; k++)
				{
					for (var l = 0; l < this.ElementsCount; l++)
					{
						for (var m = 0; m < this.map.RowsPerElement; m++)
						{
							// Global 1-based row number: with 3 elements of 2 rows each,
							// combination 1 (0-based), element 2 and subelement 1 give 6 + 4 + 1 +
							// 1 = 12.
							var num3 = k * this.ElementsCount * this.map.RowsPerElement + l * this.map.RowsPerElement + m + 1;
							outputTextWriter.WriteJoined(new object[]
							{
								string.Format("#{0}", num3),
								GetRow(num)
							});
							num++;
						}
					}
				}
			}
			if (File.Exists(path))
			{
				File.AppendAllLines(path, outputTextWriter.Text);
				return;
			}
			File.WriteAllLines(path, outputTextWriter.Text);
		}

		public object[] GetRow(int rowIndex)
		{
			var array = new object[this.map.Fields.Count];
			// Copies Fields.Count values; a row whose slice runs past the end of Values makes
			// Array.Copy throw ArgumentException.
			Array.Copy(this.Values, this.map.Fields.Count * rowIndex, array, 0, this.map.Fields.Count);
			return array;
		}
	}
}
