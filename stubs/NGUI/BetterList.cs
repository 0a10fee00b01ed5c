// Stands in for NGUI's BetterList<T>: a list that src only sorts (UICamera.list).
using System.Collections.Generic;

public class BetterList<T>
{
	public delegate int CompareFunc(T left, T right);

	internal readonly List<T> items = new List<T>();

	public void Sort(CompareFunc comparer)
	{
		// A stable insertion sort, so equal items keep their order.
		for (int i = 1; i < items.Count; i++)
		{
			T item = items[i];
			int j = i - 1;
			while (j >= 0 && comparer(items[j], item) > 0)
			{
				items[j + 1] = items[j];
				j--;
			}
			items[j + 1] = item;
		}
	}
}
