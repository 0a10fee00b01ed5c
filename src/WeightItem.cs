/*
 * Weighted entry types: a bare integer weight, and a generic subclass that pairs it with an item.
 */
namespace TELVILIO
{
    public class WeightItem
    {
        public int Weight;
    }

    public class WeightItem<T> : WeightItem
    {
        public T Item;

        public WeightItem(int weight, T item)
        {
            Weight = weight;
            Item = item;
        }
    }
}
