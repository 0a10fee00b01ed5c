/*
 * Singleton collection of GamePrice entries that adds nothing to its generic base.
 */
namespace TELVILIO
{
    public class CollectionPrice : BaseCollectionSystem<CollectionPrice, GamePrice>
    {
    }
}
