/*
 * News entry with a title, content, link, action label, and integer timestamp and expiry fields.
 */
namespace TELVILIO {
    public class GameNewsData {
        public string CollID;
        public string Title;
        public string Content;
        public string Url;
        public string ActionLabel;
        public int Timestamp;
        public int Expires;

        public GameNewsData() {
        }
    }
}
