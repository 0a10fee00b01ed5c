/*
 * Animates a label as the stored text followed by one, then two, then three dots, repeating every
 * CycleTime seconds in a coroutine. Setting Text restarts the cycle. Start begins it only when
 * serialized text is present. ForceCycle stops it and leaves three dots showing.
 */
using System.Collections;
using UnityEngine;

namespace TELVILIO
{
    public class LoadingLabel : MonoBehaviour 
    {
        public UILabel Label;
        public float CycleTime = 0.75f;
        
        [SerializeField]
        private string _text;
        
        private int _dotCount;
        private Coroutine _currCycle;

        public string Text
        {
            get { return _text; }
            set 
            {
                _text = value;
                StartCycle();
            }
        }

        private void Start()
        {
            if (!string.IsNullOrEmpty(_text))
            {
                StartCycle();
            }
        }

        public void StopCycle()
        {
            if (_currCycle != null)
            {
                StopCoroutine(_currCycle);
                _currCycle = null;
            }
        }

        public void StartCycle()
        {
            StopCycle();
            // Starting at −1 makes the first step show (−1 + 1) % 3 = 0, which is one dot, because
            // SetLabel pads to length + count + 1.
            _dotCount = -1;
            _currCycle = StartCoroutine(DotCycle());
        }

        public void ForceCycle()
        {
            StopCycle();
            SetLabel(2);
        }

        private void SetLabel(int dotCount)
        {
            // _text must be non-null here. Start checks this, but the Text setter passes its value
            // on unchecked.
            string final = _text.PadRight(_text.Length + dotCount + 1, '.');
            Label.text = final;
        }

        private IEnumerator DotCycle()
        {
            while (true)
            {
                _dotCount = (_dotCount + 1) % 3;
                SetLabel(_dotCount);
                yield return new WaitForSeconds(CycleTime);
            }
        }
    }
}
