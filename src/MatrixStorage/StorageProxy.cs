/*
 * Exposes one lazily created, process-wide storage object that forwards every IStorage call to the
 * implementation returned by StorageFactory.CreateStorage, which is SimpleFileStorage. Callers
 * reach it only through Instance, so every caller shares one set of container streams and one
 * storage directory.
 */
using System;
using System.Collections.Generic;

namespace MatrixStorage
{
    /// <summary>
    /// 'Skeleton class' used to call runtime-selection of Storage Implementation.
    /// </summary>
    internal sealed class StorageProxy : IStorage
    {
        #region Singleton
        /// <summary>
        /// Created on the first Instance access and kept for the rest of the process.
        /// </summary>
        private static IStorage _instance;
        /// <summary>
        /// Chosen once in the constructor; all calls are forwarded to it.
        /// </summary>
        private readonly IStorage _storage;

        private StorageProxy()
        {
            _storage = StorageFactory.CreateStorage();
        }

        public static IStorage Instance
        {
            get
            {
                // The lock lets concurrent first calls create only one proxy; every later call
                // also takes the lock before returning the cached instance.
                lock (SyncRoot)
                {
                    if (_instance == null)
                    {
                        _instance = new StorageProxy();
                    }
                    return _instance;
                }
            }
        }

        /// <summary>
        /// Static field initializers run before Instance first reads this field, so it is set even
        /// though it is declared after the property.
        /// </summary>
        private static readonly object SyncRoot = new object();
        #endregion

        /// <summary>
        /// The proxy adds no checks of its own; results and exceptions come straight from the
        /// wrapped storage.
        /// </summary>
        public int Initialize(string[] configParameters, string resFileName)
        {
            return _storage.Initialize(configParameters, resFileName);
        }
        public string[] ReadLines(Uri dataUri)
        {
            return _storage.ReadLines(dataUri);
        }

        public int WriteData(int containerId, short data)
        {
            return _storage.WriteData(containerId, data);
        }

        public int WriteData(int containerId, int data)
        {
            return _storage.WriteData(containerId, data);
        }

        public int WriteData(int containerId, float data)
        {
            return _storage.WriteData(containerId, data);
        }

        public int WriteData(int containerId, double data)
        {
            return _storage.WriteData(containerId, data);
        }

        public int WriteData(int containerId, string data)
        {
            return _storage.WriteData(containerId, data);
        }

        public int WriteData(int containerId, short[] data)
        {
            return _storage.WriteData(containerId, data);
        }

        public int WriteData(int containerId, int[] data)
        {
            return _storage.WriteData(containerId, data);
        }

        public int WriteData(int containerId, float[] data)
        {
            return _storage.WriteData(containerId, data);
        }

        public int WriteData(int containerId, double[] data)
        {
            return _storage.WriteData(containerId, data);
        }

        public void DeleteContainer(int containerId)
        {
            _storage.DeleteContainer(containerId);
        }

        public void CloseContainer(int containerId)
        {
            _storage.CloseContainer(containerId);
        }

        public void CloseContainers(IEnumerable<int> containerIds)
        {
            // Calls this proxy's CloseContainer for each id, which forwards it to the wrapped
            // storage one id at a time.
            foreach (int containerId in containerIds)
            {
                CloseContainer(containerId);
            }
        }

        public object ReadData(int containerId, int dataId)
        {
            return _storage.ReadData(containerId, dataId);
        }
    }
}
