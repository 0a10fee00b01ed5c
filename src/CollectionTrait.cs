/*
 * Singleton collection of GameTrait entries that adds nothing to its generic base.
 */
namespace TELVILIO
{

    public class CollectionTrait : BaseCollectionSystem<CollectionTrait, GameTrait>
    {
    }
}
