/*
 * Stores values under an (x, z) pair by folding both into one long key, x + z * Int32.MaxValue, on
 * top of a serializable dictionary.
 */
using System;
using UnityEngine;

namespace Utils
{
    public class DoubleIndexedDictionary<T> : SerializableDictionary<long, T> {
        
        private const long RowSize = Int32.MaxValue;
        
        /// <summary>
        /// Not used.
        /// </summary>
        private int loopPos = 0;
        
        public DoubleIndexedDictionary() : base() {
        }

        public T this[int x, int z] {
            get {
                T obj;

                // A missing key yields default(T) rather than throwing. For example, (3, 2) reads
                // key 3 + 2 * 2147483647 = 4294967297, with z widened to long before the multiply.
                this.TryGetValue(x + z * RowSize, out obj);

                return obj;
            }

            set {
                this[x + z * RowSize] = value;
            }
        }

        public bool ContainsKey(int x, int z) {
            return ContainsKey(x + z * RowSize);
        }

        public bool Remove(int x, int z) {
            return Remove(x + z * RowSize);
        }

        public void ClearAll() {
            this.Clear();
        }
    }
}
