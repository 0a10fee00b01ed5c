/*
 * Server address constants. ACTION_URL spells out the base address and version as one literal, so
 * it must be edited alongside BASE_URL and VERSION_CODE.
 */
namespace TELVILIO
{
    public class ConfigUrl
    {
        public const string BASE_URL = "http://203.0.113.10/";
        public const string VERSION_CODE = "v0.9.4";
        
        public const string ACTION_URL = "http://203.0.113.10/v0.9.4/actionrequest.php";
        public const string DUMMY_IAP_URL = "";

        public const string FB_URL = "https://www.facebook.com/ExampleGamePage/";

        public const string SocketHostUrl = "203.0.113.10";
    }
}
