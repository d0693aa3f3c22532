/*
 * Keeps a set of in-memory tables keyed by TableCode, creates each one through StorageFactory the
 * first time a row is added to it, and serialises them all to a file. AddRow and GetRow share a
 * one-entry cache of the last table used, so repeated calls on the same code skip the dictionary
 * lookup. SaveTextFile asks StorageFactory for a writer of the same storage kind and hands it
 * every table in dictionary order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using App.WallTransfer;

namespace AldaRen.brivaNix.Business
{
	internal sealed class TransferFile
	{
		private readonly TransferFileType _fileType;
		private readonly StorageKind _storageType;

		private Dictionary<TableCode, TableStorage> _tables = new Dictionary<TableCode, TableStorage>();
		/// <summary>
		/// Cache of the most recently used table; GetTable and CreateTable keep these two fields in
		/// step, and AddRow and GetRow read _lastTable directly after calling GetTable.
		/// </summary>
		private TableCode _lastCode;
		private TableStorage _lastTable;

		internal TransferFile(TransferFileType fileType, StorageKind storageType)
		{
			_fileType = fileType;
			_storageType = storageType;
		}

		private TableStorage GetTable(TableCode code, bool create)
		{
			// On a miss the code is recorded first and TryGetValue overwrites _lastTable, leaving
			// it null when the table is absent; with create false this throws, and the null
			// _lastTable forces a fresh lookup on the next call.
			if(_lastTable == null || _lastCode != code)
			{
				_lastCode = code;
				if(!_tables.TryGetValue(code, out _lastTable))
				{
					if(create)
					{
						CreateTable(code);
					}
					else
					{
						throw new Exception(string.Format("Table \"{0}\" does not exist.", code));
					}
				}
			}
			return _lastTable;
		}
		private void CreateTable(TableCode code)
		{
			_lastCode = code;
			_lastTable = StorageFactory.CreateStorage(_storageType, code);
			_tables.Add(code, _lastTable);
		}
		internal int AddRow(TableCode code, params object[] values)
		{
			GetTable(code, true);
			return _lastTable.AddRow(values);
		}
		internal object[] GetRow(TableCode code)
		{
			GetTable(code, false);
			return _lastTable.ReadAllRows();
		}
		/// <summary>
		/// Unlike GetRow, an absent table yields 0 instead of an exception, and the cache is left
		/// untouched.
		/// </summary>
		internal int CountRows(TableCode code)
		{
			TableStorage storage;
			if(_tables.ContainsKey(code))
			{
				storage = _tables[code];
				return storage.RowCount;
			}
			return 0;
		}
		internal bool SaveTextFile(string file, bool verbose)
		{
			TableStorage curTable;
			TransferWriter tw = StorageFactory.CreateWriter(_storageType);

			// Verbose output needs both the caller's flag and a writer whose IsComplete returns
			// true.
			bool Verbose = (verbose && tw.IsComplete());
			tw.SetFileType(_fileType);
			System.IO.File.WriteAllText(file, "!!" + (int)_fileType + System.Environment.NewLine);
			if(Verbose) tw.SetSourceName(string.Format("{0}", _fileType));

			foreach(KeyValuePair<TableCode, TableStorage> kvp in _tables)
			{
				curTable = kvp.Value;
				tw.OpenTable(curTable.Code, curTable.RowCount);
				if(Verbose)
				{
					tw.SetSourceName(string.Format("{0} Table", curTable.Code));
					tw.SetSourceName(string.Join(",", curTable.Columns.Select((c) => c.ColumnName)));
				}
				tw.WriteObject(curTable.GetContent());
			}

			System.IO.File.Delete(file);
			tw.WriteMessage(file);
			return true;
		}
	}
}
