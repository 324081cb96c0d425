/*
 * Stores chunks in a two-dimensional grid that extends both ways from zero on each axis.
 * ChunkStorage keeps its columns in a positive array and a negative array, and each column is a
 * ChunkCollection that splits its rows the same way. At both levels a negative index i maps to
 * slot |i|-1 of the negative array. The two-index indexer picks the column, then lets that column
 * pick the row. resize grows or shrinks one side of the columns and only ever grows rows. Both
 * classes also offer a hand-driven IEnumerator walk from the outermost negative slot to the last
 * positive one.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System.Linq;

namespace AssemblyCSharp
{
    [System.Serializable]
    public class ChunkStorage : IEnumerator, IEnumerable
    {
        /// <summary>
        /// Cursor for MoveNext and Current; Reset places it just before the outermost negative
        /// column.
        /// </summary>
        int loopPos = 0;

        /// <summary>
        /// Columns for x &gt;= 0, indexed directly.
        /// </summary>
        public ChunkCollection[] collection;
        /// <summary>
        /// Columns for x &lt; 0: x = -1 is slot 0 and x = -3 is slot 2.
        /// </summary>
        public ChunkCollection[] negativeCollection;

        int collumns, rows;
        /// <summary>
        /// Mathf.Abs drops the sign of the negative counts, so -2 and 2 both give two negative
        /// columns. Every column, positive or negative, gets chunkRows positive rows and
        /// |negativeRows| negative rows.
        /// </summary>
        public ChunkStorage(int negativeCollumns, int negativeRows, int chunkCollumns, int chunkRows)
        {
            collumns = chunkCollumns;
            rows = chunkRows;

            Debug.Log("created new chunkstorage, negCol:  " + negativeCollumns + " , negRow: " + negativeRows + " , pos col : " + chunkCollumns + " pos row : " + chunkRows);

            collection = new ChunkCollection[chunkCollumns];
            negativeCollection = new ChunkCollection[Mathf.Abs(negativeCollumns)];
            
            for (int i = 0; i < chunkCollumns; i++)
            {
                collection[i] = new ChunkCollection(chunkRows, negativeRows);
            }

            for (int i = 0; i < Mathf.Abs(negativeCollumns); i++)
            {
                negativeCollection[i] = new ChunkCollection(chunkRows, negativeRows);
            }
        }

        /// <summary>
        /// Routes a negative x to the negative columns and passes y to the column's own indexer,
        /// which splits rows the same way; e.g. [-2, -1] reaches
        /// negativeCollection[1].negativeChunks[0].
        /// </summary>
        public Chunk this[int x,int y]
        {
            get
            {
                if (x < 0)
                    return negativeCollection[Mathf.Abs(x) - 1][y];

                return collection[x][y];
            }
            set
            {
                if (x < 0)
                    negativeCollection[Mathf.Abs(x) - 1][y] = value;

                else
                    collection[x][y] = value;
            }
        }

        public ChunkCollection this[int x]
        {
            get
            {
                if (x < 0)
                    return negativeCollection[Mathf.Abs(x) - 1];
                
                return collection[x];
            }
        }

        /// <summary>
        /// The sign of newCollumns picks the side that changes, and zero counts as positive, so
        /// resize(0, r) empties the positive columns. The chosen side is resized to |newCollumns|,
        /// which can drop columns. Columns added past the old length get |newRows| rows on both
        /// sides, while existing columns only grow. E.g. with 4 positive columns of 5 rows,
        /// resize(6, 8) creates columns 4 and 5 with 8 rows each and grows columns 0–3 from 5 to 8
        /// rows when j reaches 5.
        /// </summary>
        public void resize(int newCollumns, int newRows)
        {
            int oldLength = collection.Length;
            int negative = 1;
            if (newCollumns < 0)
            {
                oldLength = negativeCollection.Length;
                negative = -1;
            }

            if (negative == 1)
            {
                System.Array.Resize(ref collection, newCollumns); //correct amount of collumns

                for (int i = 0; i < newCollumns; i++)
                {
                    if (i >= oldLength)
                        collection[i] = new ChunkCollection(newRows, newRows);

                    // The first j at or past the current row count triggers one resize to newRows,
                    // after which the check no longer holds. Rows therefore never shrink, and a
                    // negative newRows skips this loop entirely.
                    for (int j = 0; j < newRows; j++)
                        if (j >= collection[i].Length)
                            System.Array.Resize(ref collection[i].chunks, newRows);
                }
            }

            else if (negative == -1)
            {
                System.Array.Resize(ref negativeCollection, -newCollumns); //correct amount of collumns

                // Same steps as the positive branch, applied to the negative columns.
                for (int i = 0; i < -newCollumns; i++)
                {
                    if (i >= oldLength)
                        negativeCollection[i] = new ChunkCollection(newRows, newRows);

                    for (int j = 0; j < newRows; j++)
                        if (j >= negativeCollection[i].Length)
                            System.Array.Resize(ref negativeCollection[i].chunks, newRows);
                }
            }

            // Negative newRows grows every column's negative side to that many rows.
            if (newRows < 0)
                foreach (ChunkCollection column in collection.Concat(negativeCollection))
                    if (column.negativeLength < -newRows)
                        System.Array.Resize(ref column.negativeChunks, -newRows);
        }

        public int negativeLength
        {
            get
            {
                if (negativeCollection == null) return 0;
                return negativeCollection.Length;
            }
        }

        public int Length
        {
            get
            {
                if (collection == null) return 0;
                return collection.Length;
            }
        }

        /// <summary>
        /// Steps one column toward the positive end. After Reset with 2 negative and 3 positive
        /// columns, the cursor visits -2, -1, 0, 1, 2 and returns false at 3.
        /// </summary>
        public bool MoveNext()
        {
            loopPos++;
            Debug.Log("loopPos: " + loopPos);
            return (loopPos < collection.Length);
        }

        public void Reset()
        {
            // Starts loopPos one before minus the negative column count, so stepping begins on
            // the outermost negative column.
            loopPos = -negativeCollection.Length - 1;
        }

        /// <summary>
        /// Reads the column under the cursor with the same negative mapping as the indexer.
        /// </summary>
        public object Current
        {
            get
            {
                if (loopPos < 0)
                    return negativeCollection[Mathf.Abs(loopPos) - 1];
                else return collection[loopPos];
            }
        }

        /// <summary>
        /// foreach goes through this, so it walks the positive columns only and not the cursor
        /// members above.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            return collection.GetEnumerator();
        }
    }

    [System.Serializable]
    public class ChunkCollection : IEnumerator, IEnumerable
    {
        int loopPos = 0;
        public Chunk[] chunks;
        public Chunk[] negativeChunks;

        /// <summary>
        /// Both counts are made non-negative with Mathf.Abs before the arrays are created.
        /// </summary>
        public ChunkCollection(int rows, int negativeRows)
        {
            rows = Mathf.Abs(rows);
            chunks = new Chunk[rows];
            Debug.Log("creating negative chunk array of length: " + negativeRows);
            negativeChunks = new Chunk[Mathf.Abs(negativeRows)];
        }

        /// <summary>
        /// Row -1 maps to negativeChunks[0] and row 0 maps to chunks[0].
        /// </summary>
        public Chunk this[int i]
        {
            get
            {
                if (i < 0)
                    return negativeChunks[Mathf.Abs(i) - 1];
                
                return chunks[i];
            }
            set
            {
                if (i < 0)
                    negativeChunks[Mathf.Abs(i) - 1] = value;
                else
                    chunks[i] = value;
            }
        }

        /// <summary>
        /// After this, Length and negativeLength report 0 through their null checks.
        /// </summary>
        public void ClearAll()
        {
            chunks = null;
            negativeChunks = null;
        }

        public int negativeLength
        {
            get
            {
                if (negativeChunks == null) return 0;
                return negativeChunks.Length;
            }
        }

        public int Length
        {
            get
            {
                if (chunks == null) return 0;
                return chunks.Length;
            }
        }

        public bool MoveNext()
        {
            loopPos++;
            return (loopPos < chunks.Length);
        }

        /// <summary>
        /// Same pattern as ChunkStorage.Reset, applied to the negative rows.
        /// </summary>
        public void Reset()
        {
            loopPos = -negativeChunks.Length - 1;
        }

        public object Current
        {
            get
            {
                if (loopPos < 0)
                    return negativeChunks[Mathf.Abs(loopPos) - 1];
                else return chunks[loopPos];
            }
        }

        /// <summary>
        /// foreach visits the positive rows only.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            return chunks.GetEnumerator();
        }
    }
}
