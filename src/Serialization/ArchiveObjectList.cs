/*
 * Holds a fixed list of archive objects read from an archive. Load reads an element count, then
 * creates and reads each element through ArchiveReader.ReadObject. The list reports itself
 * read-only: adding, inserting, removing and clearing throw NotSupportedException, while the
 * indexer can still replace an element in place.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CoreUtilities;
using MeldaZa.CoreAssets.Infrastructure.Exceptions;

namespace Serialization
{
    [CLSCompliant(false)]
    internal class ArchiveObjectList<T> : ArchiveObjectBase, IList<T>
        where T : IArchiveObject, new()
    {
        /// <summary>
        /// Stays null until Load runs, so Load must be called before the list is read.
        /// </summary>
        private T[] items;
        private int count;

        #region ICollection<T> Members

        int ICollection<T>.Count
        {
            get
            {
                return this.count;
            }
        }

        public int Count
        {
            get
            {
                return this.count;
            }

            private set
            {
                count = value;
            }
        }

        bool ICollection<T>.IsReadOnly
        {
            get { return true; }
        }

        #endregion

        #region IList<T> Members

        public T this[int index]
        {
            get
            {
                return items[index];
            }

            set
            {
                items[index] = value;
            }
        }

        #endregion

        public override void Load(ArchiveReader archive)
        {
            Guard.RequireNotNull(archive, nameof(archive), Component.AppManager, "{193CA8BA-B775-4291-875B-700F2EE48DA1}");
            base.Load(archive);
            // ReadCount raises an error when a seekable stream holds fewer bytes than the declared
            // count.
            uint count = archive.ReadCount();

            items = new T[count];
            // Count always equals the array length after Load.
            this.Count = this.items.Length;
            for (int i = 0; i < count; i++)
            {
                // Each element needs a public parameterless constructor; ReadObject checks the
                // element's header and then calls its Load. A count of 3 gives three such reads in
                // stream order.
                var t = new T();
                archive.ReadObject(t);
                items[i] = t;
            }
        }

        public IEnumerator<T> GetEnumerator()
        {
            return items.AsEnumerable().GetEnumerator();
        }

        #region ICollection<T> Members

        public bool Contains(T item)
        {
            return this.items.Contains(item);
        }

        public void CopyTo(T[] array, int arrayIndex)
        {
            items.CopyTo(array, arrayIndex);
        }

        #endregion

        #region IEnumerable Members

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        #endregion

        #region ICollection<T> Members

        void ICollection<T>.Add(T item)
        {
            throw new NotSupportedException();
        }

        void ICollection<T>.Clear()
        {
            throw new NotSupportedException();
        }

        bool ICollection<T>.Remove(T item)
        {
            throw new NotSupportedException();
        }

        #endregion

        #region IList<T> Members

        /// <summary>
        /// Returns -1 when the item is not present.
        /// </summary>
        public int IndexOf(T item)
        {
            return Array.IndexOf(this.items, item);
        }

        void IList<T>.Insert(int index, T item)
        {
            throw new NotSupportedException();
        }

        void IList<T>.RemoveAt(int index)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
