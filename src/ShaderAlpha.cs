/*
 * Sets the alpha of the _Color and _SpecColor properties on every material of this mesh whenever
 * AlphaValue changes, in play mode and in the editor.
 */
using UnityEngine;

namespace TELVILIO {
    [ExecuteInEditMode]
    public class ShaderAlpha : MonoBehaviour {
        /// <summary>
        /// Shader property IDs are shared and looked up once, by the first instance to wake.
        /// </summary>
        static bool Initialized;
        static int BaseColorID;
        static int SpecColorID;

        [Range(0, 1)]
        public float AlphaValue = 1;

        Material[] _materials;
        float _lastAlphaValue;

        void Awake() {
            if (!Initialized) {
                Initialized = true;
                BaseColorID = Shader.PropertyToID("_Color");
                SpecColorID = Shader.PropertyToID("_SpecColor");
            }
            // In play mode each renderer edits its own material copies; in the editor, the shared
            // materials themselves are edited.
            if (Application.isPlaying) {
                _materials = GetComponent<MeshRenderer>().materials;
            }
            else {
                _materials = GetComponent<MeshRenderer>().sharedMaterials;
            }

            // The starting value is recorded so Update writes only after AlphaValue changes.
            _lastAlphaValue = AlphaValue;
        }

        void Update() {
            if (AlphaValue != _lastAlphaValue) {
                foreach (Material material in _materials) {
                    Color baseColor = material.GetColor(BaseColorID);
                    Color specColor = material.GetColor(SpecColorID);

                    baseColor.a = AlphaValue;
                    specColor.a = AlphaValue;

                    material.SetColor(BaseColorID, baseColor);
                    material.SetColor(SpecColorID, specColor);
                }

                _lastAlphaValue = AlphaValue;
            }
        }
    }
}
