namespace TELVILIO
{
    public class BaseFilterType
    {
        /// <summary>
        /// Type codes of filters set by other views, numbered after FilterType's own codes so that
        /// removing one never removes a rarity, lineup or player filter.
        /// </summary>
        public const int FilterPosition = 3;
        public const int FilterSquad = 4;
    }
}
