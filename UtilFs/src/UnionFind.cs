using System;
using System.Collections.Generic;
using Microsoft.Collections.Extensions;

namespace UtilFs
{
    /// <summary>
    ///  An efficient implementation of union-find across the natural numbers less
    ///  than some positive bound. It has amortized near constant time complexity
    ///  for both the union and find operations.
    /// </summary>
    /// <remarks>
    ///
    ///      Internally, the data structure is represented as an array encoding a tree
    ///      representation of several unions: to find the root of element i, repeatedly
    ///      follow storage[i]. A negative value at position i indicates that i is the
    ///      root of a linking tree and holds the negated size of its component, while a
    ///      non-negative number is the parent node in the linking tree.
    ///
    /// </remarks>
    [Serializable]
    public class UnionFind
    {
        /// <summary>
        /// Number of elements, so valid arguments to Find and Union are 0 to size - 1; storage must
        /// hold at least this many.
        /// </summary>
        internal int size;
        internal int[] storage;

        public UnionFind(int size)
        {
            this.size = size;
            this.storage = new int[size];
            Array.Fill(this.storage, -1);
        }

        /// <summary>Find the root element in the tree that contains the given node and compress the link of the node on the way</summary>
        public int Find(int n)
        {
            var prev = n;
            var parent = this.storage[n];

            // Stops at the first negative entry, which marks the root; prev then holds the root
            // index.
            while (parent >= 0)
            {
                var grandparent = this.storage[parent];

                // link compression step: move the starting node's pointer up the spine
                this.storage[n] =
                    // if grandparent is negative, then parent is a root
                    (grandparent < 0) ? parent : grandparent;

                prev = parent;
                parent = grandparent;
            }

            return prev;
        }

        /// <summary>Union the two trees containing the parameters</summary>
        /// <remarks>Use the <em>weighted</em> modification by nesting trees by size to decrease tree heights</remarks>
        public void Union(int m, int n)
        {
            var parentM = this.Find(m);
            var parentN = this.Find(n);

            // Equal roots mean m and n are already joined, so nothing changes and the sizes stay
            // correct.
            if (parentM != parentN)
            {
                // roots store their negated component size
                var sizeM = -this.storage[parentM];
                var sizeN = -this.storage[parentN];

                // union the smaller tree into the larger one and store the combined size negated at the new root
                if (sizeM < sizeN)
                {
                    this.storage[parentM] = parentN;
                    // Example: joining roots of sizes 2 and 3 stores -5 at the surviving root.
                    this.storage[parentN] = -(sizeM + sizeN);
                }
                else
                {
                    this.storage[parentN] = parentM;
                    this.storage[parentM] = -(sizeM + sizeN);
                }
            }
        }

        /// <summary>Retrieve the connected components of the union-find, singletons included</summary>
        public List<List<int>> GetComponents()
        {
            var components = new DictionarySlim<int, List<int>>();

            for (var i = 0; i < this.size; i++)
            {
                // Find also compresses paths here, so storage changes during this walk.
                var component = this.Find(i);
                ref var set = ref components.GetOrAddValueRef(component);

                // if there isn't such a component in the dict, we can pre-allocate list capacity
                if (set == null)
                {
                    // A root holds its negated component size, so the list is allocated once at
                    // its exact final length.
                    var bound = -this.storage[component];
                    set = new List<int>(bound);
                }

                set.Add(i);
            }

            // Components come out in DictionarySlim order, and each list is in ascending element
            // order.
            var result = new List<List<int>>();

            foreach (var group in components)
            {
                result.Add(group.Value);
            }

            return result;
        }
    }
}
