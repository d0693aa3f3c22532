/*
 * Writes typed values as raw bytes into numbered container files inside a storage directory, one
 * file per container id. Each WriteData overload encodes its value with BitConverter, or one byte
 * per char for strings, and passes the bytes to AppendData, which creates the container on first
 * use, appends the bytes to its stream and returns 0. Container state lives in two dictionaries
 * keyed by id: the open FileStream and a position list seeded with one (0, null) entry, to which
 * AppendData adds nothing. ReadData reads ranges from that position list and decodes them by the
 * recorded type, and CloseContainer drops both entries, so a later write to the same id starts a
 * fresh file.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace MatrixStorage
{
    /// <summary>
    /// This class implements a storage type based file.
    /// </summary>
    internal sealed class SimpleFileStorage : IStorage
    {
        #region Private members

        /// <summary>
        /// Buffer size passed to every FileStream opened for a container.
        /// </summary>
        private const int BufferSize = 4096;
        /// <summary>
        /// The four zeros of this template are replaced with the container id formatted by
        /// ContainerNumberFormat, so id 7 gives 0007.res after the prefix.
        /// </summary>
        private const string FileNameTemplate = "0000.res";
        private const string ContainerNumberFormat = "0000";
        /// <summary>
        /// Largest id GetContainerFileName accepts, matching the four digits of the template.
        /// </summary>
        private const int MaxContainerId = 9999;
        /// <summary>
        /// Directory used until Initialize replaces it with the full path of its first parameter.
        /// </summary>
        private string _storageDirectory = Path.Combine(Path.GetTempPath(), "spMats.tmp");
        /// <summary>
        /// Prefix set by Initialize; while null, concatenation yields just the numbered name.
        /// </summary>
        private string _fileNamePrefix;
        /// <summary>
        /// Per container, the list of (start offset, type) pairs that ReadData uses to find and
        /// decode byte ranges; CreateContainer seeds it with (0, null).
        /// </summary>
        private readonly IDictionary<int, IList<Tuple<int, Type>>> _dataPositions = new Dictionary<int, IList<Tuple<int, Type>>>();

        /// <summary>
        /// Per container, the single open stream.
        /// </summary>
        private readonly IDictionary<int, FileStream> _streams = new Dictionary<int, FileStream>();

        #endregion

        #region Public members

        /// <summary>
        /// This method calls Close method for all of the streams opened
        /// </summary>
        ~SimpleFileStorage()
        {
            // Closes each stream still held when the storage is finalized, which flushes buffered
            // writes.
            foreach (var file in _streams)
            {
                file.Value.Close();
            }
        }

        public string[] ReadLines(Uri dataUri)
        {
            try
            {
                // Reads a whole text file by the URI's local path; any failure, including a null
                // URI, is logged at debug level and rethrown.
                if (dataUri == null) { throw new ArgumentNullException("dataUri"); }
                return File.ReadAllLines(dataUri.LocalPath);
            }
            catch (Exception e1)
            {
                Logging.Logger2.Instance.WriteDebug(e1.ToString());
                throw;
            }
        }

        public int WriteData(int containerId, short data)
        {
            // BitConverter produces the value's bytes in the machine's byte order.
            return AppendData(containerId, BitConverter.GetBytes(data), typeof(short));
        }

        public int WriteData(int containerId, int data)
        {
            return AppendData(containerId, BitConverter.GetBytes(data), typeof(int));
        }

        public int WriteData(int containerId, float data)
        {
            return AppendData(containerId, BitConverter.GetBytes(data), typeof(float));
        }

        public int WriteData(int containerId, double data)
        {
            return AppendData(containerId, BitConverter.GetBytes(data), typeof(double));
        }

        public int WriteData(int containerId, string data)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }

            // Each char becomes one byte via Convert.ToByte, which throws OverflowException for
            // chars above 255.
            return AppendData(containerId, data.Select(Convert.ToByte).ToArray(), typeof(string));
        }

        public int WriteData(int containerId, short[] data)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }

            // Two bytes per element, copied in element order, so element k occupies bytes 2k and
            // 2k+1; an empty array writes nothing.
            var localArray = new byte[sizeof(short) * data.Length];

            int num = 0;
            foreach (var i in data)
            {
                var obj = BitConverter.GetBytes(i);
                foreach (var t in obj)
                {
                    localArray[num] = t;
                    num++;
                }
            }

            return AppendData(containerId, localArray.ToArray(), typeof(short[]));
        }

        public int WriteData(int containerId, int[] data)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }

            // Four bytes per element, copied in element order.
            var localArray = new byte[sizeof(int) * data.Length];

            int num = 0;
            foreach (var i in data)
            {
                var obj = BitConverter.GetBytes(i);
                foreach (var t in obj)
                {
                    localArray[num] = t;
                    num++;
                }
            }

            return AppendData(containerId, localArray.ToArray(), typeof(int[]));
        }

        public int WriteData(int containerId, float[] data)
        {
            if (data == null) { throw new ArgumentNullException("data"); }

            // Four bytes per element, copied in element order.
            var localArray = new byte[sizeof(float) * data.Length];

            var num = 0;
            foreach (var i in data)
            {
                var obj = BitConverter.GetBytes(i);
                foreach (var t in obj)
                {
                    localArray[num] = t;
                    num++;
                }
            }

            return AppendData(containerId, localArray.ToArray(), typeof(float[]));
        }

        public int WriteData(int containerId, double[] data)
        {
            if (data == null) { throw new ArgumentNullException("data"); }

            // Eight bytes per element, copied in element order.
            var localArray = new byte[sizeof(double) * data.Length];

            var num = 0;
            foreach (var i in data)
            {
                var obj = BitConverter.GetBytes(i);
                foreach (var t in obj)
                {
                    localArray[num] = t;
                    num++;
                }
            }

            return AppendData(containerId, localArray.ToArray(), typeof(double[]));
        }

        /// <summary>
        /// Returns 0 on success and -1 when the first parameter is missing or the directory cannot
        /// be created; a null array throws ArgumentNullException.
        /// </summary>
        public int Initialize(string[] stgCommandLine, string resFileName)
        {
            if (stgCommandLine == null)
            {
                throw new ArgumentNullException("configParameters");
            }

            try
            {
                // Stores the full path, so later file names are absolute.
                _storageDirectory = EnsureDirectory(stgCommandLine[0]);
                _fileNamePrefix = resFileName;
                return 0;
            }
            catch (Exception)
            {
                return -1;
            }
        }

        /// <summary>
        /// Read a piece of data of given data id to a container with given container id
        /// </summary>
        /// <param name="containerId">the positive integer identifier of the container</param>
        /// <param name="dataId">the positive integer identifier of the data</param>
        /// <exception cref="ArgumentOutOfRangeException">
        /// Thrown when data (with <paramref name="dataId"/>) could not be read from container (with <paramref name="containerId"/>).
        /// </exception>
        public object ReadData(int containerId, int dataId)
        {
            // Ids never written, or already closed or deleted, throw ArgumentOutOfRangeException.
            if (!_dataPositions.ContainsKey(containerId))
            {
                throw new ArgumentOutOfRangeException("containerId");
            }

            // The id is 1-based and its range runs from list entry id-1 to entry id.
            if (dataId >= 1 && dataId <= _dataPositions[containerId].Count)
            {
                var dataBytes = ReadBytes(containerId, dataId);
                var outDataType = _dataPositions[containerId][dataId - 1].Item2;
                // Value types go to ConvertToValue, arrays to ConvertToArray, strings to
                // ConvertToString, and any other recorded type yields null.
                return outDataType.IsValueType ? ConvertToValue(dataBytes, outDataType) :
                       outDataType.IsArray ? ConvertToArray(dataBytes, outDataType) :
                       outDataType.Equals(typeof(string)) ? ConvertToString(dataBytes) : (object)null;
            }
            throw new ArgumentOutOfRangeException("dataId");
        }

        public void DeleteContainer(int containerId)
        {
            // Unknown ids are ignored; for a known id the stream is closed before the file is
            // deleted, which releases the exclusive handle.
            if (_dataPositions.ContainsKey(containerId))
            {
                _streams[containerId].Close();
                _streams.Remove(containerId);
                _dataPositions.Remove(containerId);
                string fileName = GetContainerFileName(containerId);
                if (File.Exists(fileName))
                {
                    File.Delete(fileName);
                }
            }
        }

        public void CloseContainer(int containerId)
        {
            // Unknown ids are ignored. Removing both entries means a later WriteData for this id
            // goes through CreateContainer, which deletes the file and starts over, and
            // DeleteContainer no longer finds the id, so it leaves the file on disk.
            if(_streams.ContainsKey(containerId))
            {
                _streams[containerId].Close();
                _streams.Remove(containerId);
                _dataPositions.Remove(containerId);
            }
        }

        public void CloseContainers(IEnumerable<int> containerIds)
        {
            // Closes the listed ids in order.
            foreach (int containerId in containerIds)
            {
                CloseContainer(containerId);
            }
        }
        #endregion

        #region Private methods
        private static object ConvertToValue(byte[] data, Type outValueType)
        {
            if (data == null) { throw new ArgumentNullException("byteData"); }

            if (!outValueType.IsValueType) { throw new ArgumentOutOfRangeException("dataValueType"); }

            // Decodes from offset 0 according to the recorded type.
            if (outValueType.IsEquivalentTo(typeof(short)))
            {
                return BitConverter.ToInt16(data, 0);
            }
            if (outValueType.IsEquivalentTo(typeof(int)))
            {
                return BitConverter.ToInt32(data, 0);
            }
            if (outValueType.IsEquivalentTo(typeof(float)))
            {
                return BitConverter.ToSingle(data, 0);
            }
            if (outValueType.IsEquivalentTo(typeof(double)))
            {
                return BitConverter.ToDouble(data, 0);
            }

            // A value type other than short, int, float or double yields null.
            return null;
        }

        private static object ConvertToArray(byte[] data, Type outArrayType)
        {
            if (data == null) { throw new ArgumentNullException("byteData"); }

            if (!outArrayType.IsArray) { throw new ArgumentOutOfRangeException("dataArrayType"); }

            if (outArrayType.IsEquivalentTo(typeof(short[])))
            {
                // Element count is the byte length divided by the element size with any remainder
                // dropped; 8 bytes read as short[] give 4 elements from offsets 0, 2, 4 and 6.
                var arr_size = data.Length / sizeof(short);
                var outArr = new short[arr_size];
                for (var i = 0; i < arr_size; ++i)
                {
                    outArr[i] = BitConverter.ToInt16(data, i * sizeof(short));
                }
                return outArr;
            }
            if (outArrayType.IsEquivalentTo(typeof(int[])))
            {
                var arr_size = data.Length / sizeof(int);
                var outArr = new int[arr_size];
                for (var i = 0; i < arr_size; ++i)
                {
                    outArr[i] = BitConverter.ToInt32(data, i * sizeof(int));
                }
                return outArr;
            }
            if (outArrayType.IsEquivalentTo(typeof(float[])))
            {
                var arrSize = data.Length / sizeof(float);
                var outArr = new float[arrSize];
                for (var i = 0; i < arrSize; ++i)
                {
                    outArr[i] = BitConverter.ToSingle(data, i * sizeof(float));
                }
                return outArr;
            }
            if (outArrayType.IsEquivalentTo(typeof(double[])))
            {
                var arrSize = data.Length / sizeof(double);
                var outArr = new double[arrSize];
                for (var i = 0; i < arrSize; ++i)
                {
                    outArr[i] = BitConverter.ToDouble(data, i * sizeof(double));
                }
                return outArr;
            }

            // Array types other than the four written by WriteData yield null.
            return null;
        }

        private static string ConvertToString(byte[] data)
        {
            // Maps each byte back to the char with the same code.
            return new string(data.Select(Convert.ToChar).ToArray());
        }

        #endregion

        #region Container dictionary functions

        private static string EnsureDirectory(string path)
        {
            var di = new DirectoryInfo(path);
            if (!di.Exists)
            {
                // DirectoryInfo.Create also creates missing parent directories.
                di.Create();
            }
            return di.FullName;
        }

        #endregion

        private int AppendData(int containerId, byte[] dataBytes, Type dataType)
        {
            IList<Tuple<int, Type>> dataPositions;
            // The lookup only decides whether the container must be created; creation deletes any
            // old file at that name.
            if (!_dataPositions.TryGetValue(containerId, out dataPositions))
            {
                CreateContainer(containerId);
            }

            var stream = _streams[containerId];

            // A read-only or closed stream is replaced by a new write stream opened in Append
            // mode, which writes at the file end.
            if (!stream.CanWrite)
            {
                stream.Close();
                stream = new FileStream(
                    GetContainerFileName(containerId), FileMode.Append, FileAccess.Write, FileShare.None, BufferSize);
            }

            var dataSize = dataBytes.Length;
            stream.Write(dataBytes, 0, dataSize);

            // Returns 0 for every write and adds no entry to the position list.
            return 0;
        }

        private void CreateContainer(int containerId)
        {
            // A known id is left untouched, so a second call does not reset the container.
            if (!_dataPositions.ContainsKey(containerId))
            {
                EnsureDirectory(_storageDirectory);
                string fileName = GetContainerFileName(containerId);
                if (File.Exists(fileName))
                {
                    File.Delete(fileName);
                }
                // Write-only with FileShare.None, so no other handle can open the file meanwhile.
                _streams.Add(containerId, new FileStream(fileName, FileMode.Append, FileAccess.Write, FileShare.None, BufferSize));
                _dataPositions.Add(containerId, new List<Tuple<int, Type>>());
                // The seed entry (0, null) marks offset 0 of the empty file.
                _dataPositions[containerId].Add(new Tuple<int, Type>(0, null));
            }
        }

        /// <exception cref="ArgumentOutOfRangeException">
        ///	Thrown when container number is negative or bigger than container capacity.
        ///	</exception>
        private string GetContainerFileName(int containerId)
        {
            // Ids outside 0 to 9999 throw, since the name holds only four digits.
            if (containerId < 0 || containerId > MaxContainerId)
            {
                throw new ArgumentOutOfRangeException("containerId");
            }
            // Example: directory D, prefix run and id 42 give D/run0042.res.
            return Path.Combine(_storageDirectory,
                _fileNamePrefix +
                FileNameTemplate.Replace(ContainerNumberFormat, containerId.ToString(ContainerNumberFormat, CultureInfo.InvariantCulture)));
        }

        private byte[] ReadBytes(int containerId, int dataId)
        {
            var dataBeg = _dataPositions[containerId][dataId - 1].Item1;
            var dataEnd = _dataPositions[containerId][dataId].Item1;
            // The range is the difference of two neighbouring offsets; entries (4, ...) and (12,
            // ...) give 8 bytes from offset 4.
            var dataSize = dataEnd - dataBeg;
            var dataBytes = new byte[dataSize];

            // A write-only or closed stream is swapped for a read-only one; closing the writer
            // first flushes its buffered bytes and frees the exclusive share.
            if (!_streams[containerId].CanRead)
            {
                _streams[containerId].Close();
                string fileName = GetContainerFileName(containerId);
                _streams[containerId] = new FileStream(
                    fileName, FileMode.Open, FileAccess.Read, FileShare.Read, BufferSize);
            }
            // Seeks to the start offset and reads the range into the buffer.
            _streams[containerId].Position = dataBeg;
            _streams[containerId].Read(dataBytes, 0, dataSize);

            return dataBytes;
        }
    }
}
