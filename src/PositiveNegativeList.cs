/*
 * Generic list split into a positive-index list and a negative-index list, with Count and Values
 * covering both. Add only appends to the positive side. The indexer sends a negative index to the
 * negative list after flipping its sign.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class PositiveNegativeList<T>
{
    private List<T> PositiveList;
    private List<T> NegativeList;

    public PositiveNegativeList()
    {
        PositiveList = new List<T>();
        NegativeList = new List<T>();
    }

    public int Count
    {
        get { return PositiveList.Count + NegativeList.Count; }
    }

    public List<T> Values
    {
        get
        {
            // Builds a new list on each call, positive items first and then negative ones, so
            // editing the result leaves the stored lists unchanged.
            List<T> values = new List<T>(PositiveList);
            values.AddRange(NegativeList);
            return values;
        }
    }

    public void Clear ()
    {
        PositiveList.Clear();
        NegativeList.Clear();
    }

    public T this[int index]
    {
        get
        {
            if (index < 0)
                return NegativeList[index * -1];
            return PositiveList[index];
        }
        set
        {
            if (index < 0)
                NegativeList[index*-1] = value;
            else
                PositiveList[index] = value;
        }
    }

    public void Add (T item)
    {
        PositiveList.Add(item);
    }
}
