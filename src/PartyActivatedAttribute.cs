namespace TELVILIO
{
    /// <summary>
    /// The attribute a member's party bonus raises. The values are the ones stored in
    /// UtilGeneral's player colour table; 6 there means none.
    /// </summary>
    public class PartyActivatedAttribute
    {
        public enum PartyAttribute
        {
            Origin = 0,
            Evade = 1,
            Defence = 2,
            Speed = 3,
            Technique = 4,
            Power = 5,
        }
    }
}
