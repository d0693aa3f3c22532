/*
 * Declares the storage contract. It covers initializing, writing scalars and arrays of several
 * types into numbered containers, reading data back by container and data id, and deleting or
 * closing containers one at a time or as a group.
 */
using System;
using System.Collections.Generic;

namespace MatrixStorage
{
    /// <summary>
    /// Keeps numbered data containers of the multi-file results; StorageFactory picks the
    /// implementation and StorageProxy forwards to it.
    /// </summary>
    internal interface IStorage
    {
        int Initialize(string[] configParameters, string resFileName);

        string[] ReadLines(Uri dataUri);

        /// <summary>
        /// Each overload takes one scalar or array type, so the C# compiler picks the write from
        /// the static type of the value passed.
        /// </summary>
        int WriteData(int containerId, short data);

        int WriteData(int containerId, int data);

        int WriteData(int containerId, float data);

        int WriteData(int containerId, double data);

        int WriteData(int containerId, string data);

        int WriteData(int containerId, short[] data);

        int WriteData(int containerId, int[] data);

        int WriteData(int containerId, float[] data);

        int WriteData(int containerId, double[] data);

        void DeleteContainer(int containerId);

        void CloseContainer(int containerId);

        void CloseContainers(IEnumerable<int> containerIds);

        object ReadData(int containerId, int dataId);
    }
}
