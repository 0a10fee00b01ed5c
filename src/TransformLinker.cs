#if UNITY_EDITOR
using UnityEditor;
#endif
using UnityEngine;

/// <summary>
/// Simple helper class that allow a "copy" of transforms values from a source transform
/// To several target in realtime
/// </summary>
[ExecuteInEditMode]
public class TransformLinker : MonoBehaviour
{
    public Transform SourceTransform;
    public bool DuplicatePosition;
    public bool DuplicateRotation;
    public bool DuplicateScale;

    // Update is called once per frame
    void Update()
    {
        if (SourceTransform != null) {
            if (DuplicatePosition) {
                transform.localPosition = SourceTransform.localPosition;
            }

            if (DuplicateRotation) {
                transform.localRotation = SourceTransform.localRotation;
            }

            if (DuplicateScale) {
                transform.localScale = SourceTransform.localScale;
            }
        }

    }
}
