/*
 * Declares a contract that gives each data record a string identifier.
 */
namespace TELVILIO
{
    public interface BaseDataSystem
    {
        string DataID { get; }
    }
}
