// Stands in for Unity's UnityEngine.TextAsset: a text file loaded as an asset (Resources.Load),
// holding its text. A blank one (a path nothing was registered for) holds "".
namespace UnityEngine
{
    public class TextAsset : Object
    {
        private readonly string _text;

        public TextAsset()
            : this(string.Empty)
        {
        }

        public TextAsset(string text)
        {
            _text = text ?? string.Empty;
        }

        public string text
        {
            get { return _text; }
        }
    }
}
