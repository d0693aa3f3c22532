/*
 * Stores typed values as raw bytes in numbered container files and reads them back by a 1-based id
 * within each container. Each WriteData overload turns its value into bytes and hands them to
 * AppendData, which creates the container on first use, appends the bytes to that container's file
 * and records the start offset and type in the container's position list. ReadData takes the byte
 * range from two neighbouring list entries, rereads it through ReadBytes and decodes it by the
 * recorded type. Each container has one FileStream that is swapped between write-only append mode
 * and read-only mode as writes and reads alternate. Initialize sets the directory and file prefix
 * that every later file name uses.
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
    internal sealed class IndexedFileStorage : IStorage
    {
        #region Private members

        /// <summary>
        /// Buffer size passed to every FileStream opened for a container.
        /// </summary>
        private const int BufferSize = 4096;
        /// <summary>
        /// File names are built by replacing the four zeros of this template with the container id
        /// formatted by ContainerNumberFormat, so id 7 gives 0007.res after the prefix.
        /// </summary>
        private const string FileNameTemplate = "0000.res";
        private const string ContainerNumberFormat = "0000";
        /// <summary>
        /// Largest id GetContainerFileName accepts, which keeps the id within the four digits of
        /// the template.
        /// </summary>
        private const int MaxContainerId = 9999;
        /// <summary>
        /// Directory used until Initialize replaces it with the full path of its first config
        /// parameter.
        /// </summary>
        private string _storageDirectory = Path.Combine(Path.GetTempPath(), "spMats.tmp");
        /// <summary>
        /// Prefix set by Initialize; until then it is null, and concatenating null yields just the
        /// numbered name.
        /// </summary>
        private string _fileNamePrefix;
        /// <summary>
        /// Per container, an ordered list of (start offset, type) pairs: entry i holds the offset
        /// and type of data id i+1, and the last entry holds the end-of-file offset with a null
        /// type, so the bytes of id n run from entry n-1 to entry n.
        /// </summary>
        private readonly IDictionary<int, IList<Tuple<int, Type>>> _dataPositions = new Dictionary<int, IList<Tuple<int, Type>>>();

        /// <summary>
        /// Per container, the single open stream, opened either write-only for appending or
        /// read-only for reading.
        /// </summary>
        private readonly IDictionary<int, FileStream> _streams = new Dictionary<int, FileStream>();

        #endregion

        #region Public members

        /// <summary>
        /// This method calls Close method for all of the streams opened
        /// </summary>
        ~IndexedFileStorage()
        {
            // Closes each container stream when the storage is finalized, which flushes any
            // buffered writes.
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
                // URI, is written to the debug log and rethrown unchanged.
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
            // BitConverter uses the machine's byte order; the type recorded with the bytes lets
            // ReadData pick the matching BitConverter call to decode them.
            byte[] dataBytes = BitConverter.GetBytes(data);
            return AppendData(containerId, dataBytes, typeof(short));
        }

        public int WriteData(int containerId, int data)
        {
            byte[] dataBytes = BitConverter.GetBytes(data);
            return AppendData(containerId, dataBytes, typeof(int));
        }

        public int WriteData(int containerId, float data)
        {
            byte[] dataBytes = BitConverter.GetBytes(data);
            return AppendData(containerId, dataBytes, typeof(float));
        }

        public int WriteData(int containerId, double data)
        {
            byte[] dataBytes = BitConverter.GetBytes(data);
            return AppendData(containerId, dataBytes, typeof(double));
        }

        public int WriteData(int containerId, string data)
        {
            if (data == null) { throw new ArgumentNullException("data"); }
            // Each char becomes one byte via Convert.ToByte, which throws OverflowException for
            // chars above 255; ConvertToString maps the bytes back one char each.
            byte[] dataBytes = data.Select(Convert.ToByte).ToArray();
            return AppendData(containerId, dataBytes, typeof(string));
        }

        public int WriteData(int containerId, short[] data)
        {
            if (data == null) { throw new ArgumentNullException("data"); }
            // The buffer holds two bytes per element and the loop copies each element's bytes in
            // order, so element k occupies bytes 2k and 2k+1; an empty array appends zero bytes
            // and still gets an id.
            var dataBytes2 = new byte[sizeof(short) * data.Length];
            int count = 0;
            foreach (var i in data)
            {
                var tmpData = BitConverter.GetBytes(i);
                foreach (var temp in tmpData)
                {
                    dataBytes2[count] = temp;
                    count++;
                }
            }
            return AppendData(containerId, dataBytes2.ToArray(), typeof(short[]));
        }

        public int WriteData(int containerId, int[] data)
        {
            if (data == null) { throw new ArgumentNullException("data"); }
            // Four bytes per element, copied in element order.
            var dataBytes2 = new byte[sizeof(int) * data.Length];
            int count = 0;
            foreach (var i in data)
            {
                var tmpData = BitConverter.GetBytes(i);
                foreach (var temp in tmpData)
                {
                    dataBytes2[count] = temp;
                    count++;
                }
            }
            return AppendData(containerId, dataBytes2.ToArray(), typeof(int[]));
        }

        public int WriteData(int containerId, float[] data)
        {
            if (data == null) { throw new ArgumentNullException("data"); }
            // Four bytes per element, copied in element order.
            var dataBytes2 = new byte[sizeof(float) * data.Length];
            int count = 0;
            foreach (var i in data)
            {
                var tmpData = BitConverter.GetBytes(i);
                foreach (var temp in tmpData)
                {
                    dataBytes2[count] = temp;
                    count++;
                }
            }
            return AppendData(containerId, dataBytes2.ToArray(), typeof(float[]));
        }

        public int WriteData(int containerId, double[] data)
        {
            if (data == null) { throw new ArgumentNullException("data"); }
            // Eight bytes per element, copied in element order.
            var dataBytes2 = new byte[sizeof(double) * data.Length];
            int count = 0;
            foreach (var i in data)
            {
                var tmpData = BitConverter.GetBytes(i);
                foreach (var temp in tmpData)
                {
                    dataBytes2[count] = temp;
                    count++;
                }
            }
            return AppendData(containerId, dataBytes2.ToArray(), typeof(double[]));
        }

        /// <summary>
        /// Returns 0 on success and -1 when reading the first parameter or creating the directory
        /// fails, for example with an empty array; a null array throws instead.
        /// </summary>
        public int Initialize(string[] configParameters, string resFileName)
        {
            if (configParameters == null) { throw new ArgumentNullException("configParameters"); }
            try
            {
                // EnsureDirectory creates the directory if missing and returns its full path, so
                // later file names are absolute.
                _storageDirectory = EnsureDirectory(configParameters[0]);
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
            // Only containers written to in this instance and not deleted are known; any other id
            // throws ArgumentOutOfRangeException.
            if (!_dataPositions.ContainsKey(containerId)) { throw new ArgumentOutOfRangeException("containerId"); }
            // Ids are 1-based, as returned by AppendData.
            if (dataId >= 1 && dataId <= _dataPositions[containerId].Count)
            {
                var dataBytes = ReadBytes(containerId, dataId);
                var outDataType = _dataPositions[containerId][dataId - 1].Item2;
                // Chooses the decoder from the type recorded at write time: value types go to
                // ConvertToValue, arrays to ConvertToArray, strings to ConvertToString, and any
                // other type yields null.
                return outDataType.IsValueType ? ConvertToValue(dataBytes, outDataType) :
                       outDataType.IsArray ? ConvertToArray(dataBytes, outDataType) :
                       outDataType.Equals(typeof(string)) ? ConvertToString(dataBytes) : (object)null;
            }
            throw new ArgumentOutOfRangeException("dataId");
        }

        public void DeleteContainer(int containerId)
        {
            // Unknown ids are ignored; for a known id the stream is closed first, releasing the
            // exclusive file handle before the file is deleted.
            if (_dataPositions.ContainsKey(containerId))
            {
                _streams[containerId].Close();
                _streams.Remove(containerId);
                _dataPositions.Remove(containerId);
                // The name is rebuilt from the current directory and prefix, so it matches the
                // created file only if Initialize was not called again in between.
                string fileName = GetContainerFileName(containerId);
                if (File.Exists(fileName))
                {
                    File.Delete(fileName);
                }
            }
        }

        public void CloseContainer(int containerId)
        {
            // Closes without removing the container: its positions stay, and the next AppendData
            // or ReadBytes finds CanWrite or CanRead false on the closed stream and reopens the
            // file. An id never written throws KeyNotFoundException.
            _streams[containerId].Close();
        }

        public void CloseContainers(IEnumerable<int> containerIds)
        {
            // Closes the ids in order; an unknown id stops the loop with KeyNotFoundException and
            // leaves later ids open.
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

            // Decodes from offset 0 of the slice according to the recorded type.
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
                // dropped; 12 bytes read as int[] give 3 elements from offsets 0, 4 and 8.
                int arr_size = data.Length / sizeof(short);
                var out_arr = new short[arr_size];
                for (int i = 0; i < arr_size; ++i)
                {
                    out_arr[i] = BitConverter.ToInt16(data, i * sizeof(short));
                }
                return out_arr;
            }
            if (outArrayType.IsEquivalentTo(typeof(int[])))
            {
                int arr_size = data.Length / sizeof(int);
                var out_arr = new int[arr_size];
                for (int i = 0; i < arr_size; ++i)
                {
                    out_arr[i] = BitConverter.ToInt32(data, i * sizeof(int));
                }
                return out_arr;
            }
            if (outArrayType.IsEquivalentTo(typeof(float[])))
            {
                int arr_size = data.Length / sizeof(float);
                var out_arr = new float[arr_size];
                for (int i = 0; i < arr_size; ++i)
                {
                    out_arr[i] = BitConverter.ToSingle(data, i * sizeof(float));
                }
                return out_arr;
            }
            if (outArrayType.IsEquivalentTo(typeof(double[])))
            {
                int arr_size = data.Length / sizeof(double);
                var out_arr = new double[arr_size];
                for (int i = 0; i < arr_size; ++i)
                {
                    out_arr[i] = BitConverter.ToDouble(data, i * sizeof(double));
                }
                return out_arr;
            }

            // Array types other than the four written by WriteData yield null.
            return null;
        }

        private static string ConvertToString(byte[] data)
        {
            // Maps each byte back to the char with the same code, reversing the one-byte-per-char
            // encoding used when writing.
            return new string(data.Select(Convert.ToChar).ToArray());
        }
        #endregion

        #region Container dictionary functions

        private static string EnsureDirectory(string path)
        {
            // DirectoryInfo.Create also creates missing parent directories.
            var di = new DirectoryInfo(path);
            if (!di.Exists)
            {
                di.Create();
            }
            return di.FullName;
        }

        #endregion

        private int AppendData(int containerId, byte[] dataBytes, Type dataType)
        {
            IList<Tuple<int, Type>> dataPositions;
            // The first write to an id creates the container, which also deletes any file left at
            // that name, so the container starts empty in this instance.
            if (!_dataPositions.TryGetValue(containerId, out dataPositions))
            {
                CreateContainer(containerId);
                dataPositions = _dataPositions[containerId];
            }

            var stream = _streams[containerId];

            // After a read or CloseContainer the stream is read-only or closed; reopening in
            // Append mode positions at the file end, so the offsets recorded below keep matching
            // the file.
            if (!stream.CanWrite)
            {
                stream.Close();
                stream = new FileStream(
                    GetContainerFileName(containerId), FileMode.Append, FileAccess.Write, FileShare.None, BufferSize);
                _streams[containerId] = stream;
            }

            int dataSize = dataBytes.Length;
            stream.Write(dataBytes, 0, dataSize);

            // The last list entry is the end-of-file sentinel; it becomes the entry of the new
            // data, keeping its offset and taking the new type.
            int dataId = dataPositions.Count - 1;
            // Example: after one int the list is [(0,int),(4,null)]; writing a double turns
            // (4,null) into (4,double), adds (12,null) and returns id 2.
            int lastPosition = dataPositions[dataId].Item1;
            dataPositions[dataId] = new Tuple<int, Type>(lastPosition, dataType);

            // Offsets are int, so they stay correct only while a container file is under
            // int.MaxValue bytes.
            int eofPos = lastPosition + dataSize;
            dataPositions.Add(new Tuple<int, Type>(eofPos, null));

            // Turning the 0-based entry index into a 1-based id makes ReadData's id n use entries
            // n-1 and n.
            dataId = dataId + 1;

            return dataId;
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
                // The stream is write-only with FileShare.None, so no other handle can open the
                // file while it stays in write mode.
                _streams.Add(containerId, new FileStream(fileName, FileMode.Append, FileAccess.Write, FileShare.None, BufferSize));
                _dataPositions.Add(containerId, new List<Tuple<int, Type>>());
                // The seed entry (0, null) is the end-of-file sentinel of an empty container.
                _dataPositions[containerId].Add(new Tuple<int, Type>(0, null));
            }
        }

        ///<exception cref="ArgumentOutOfRangeException">
        ///	Thrown when container number is negative or bigger than container capacity.
        ///	</exception>
        private string GetContainerFileName(int containerId)
        {
            // Ids outside 0 to 9999 throw, since the name has room for only four digits.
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
            // For the list [(0,int),(4,double),(12,null)], id 2 reads the 8 bytes from offset 4 up
            // to offset 12.
            int dataBeg = _dataPositions[containerId][dataId - 1].Item1;
            int dataEnd = _dataPositions[containerId][dataId].Item1;
            int dataSize = dataEnd - dataBeg;
            var dataBytes = new byte[dataSize];

            // A write-only or closed stream is swapped for a read-only one; closing the write
            // stream first flushes its buffered bytes so the reader sees them and frees the
            // exclusive share.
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
