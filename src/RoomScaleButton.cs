/*
 * A drag handle for one side of the room being edited, with _directionIdx 0 to 3 meaning top,
 * right, bottom and left. Each frame it turns on its z axis to follow the main camera's yaw. A
 * press records the anchor's position, and dragging moves the anchor along the floor. Each time
 * the move along that side's axis passes the threshold, it asks the editor to expand or shrink
 * that side. Release puts the anchor back at the last step origin. SetAnchor must run before any
 * press.
 */
using UnityEngine;

namespace TELVILIO
{
  public class RoomScaleButton : MonoBehaviour
  {
    [SerializeField] RoomObjectEditorContainer _roomObjectEditor;
    [SerializeField] int _directionIdx;

    /// <summary>
    /// In world units: the anchor must move at least 2 along the side's axis before a step is
    /// taken.
    /// </summary>
    private const float _deltaScaleThreshold = 2f;

    GameObject _anchor;
    Vector3 _startPos;
    Transform _cameraTransform;
    float _initialAngle = 270;

    void Update()
    {
      if (_cameraTransform == null)
        _cameraTransform = Camera.main.transform;

      Vector3 localEulerAngle = transform.localEulerAngles;
      // The base angle is 270 minus 90 per direction, so directions 0 to 3 get 270, 180, 90 and 0;
      // with a camera yaw of 30, direction 1 gets z = 210.
      localEulerAngle.z = _cameraTransform.eulerAngles.y + (_initialAngle - _directionIdx * 90);
      transform.localEulerAngles = localEulerAngle;
    }

    public void SetAnchor(GameObject target)
    {
      _anchor = target;
      // Zero offsets pin every side of the parent widget onto the target.
      transform.parent.GetComponent<UIWidget>().SetAnchor(_anchor, 0, 0, 0, 0);
    }

    void OnPress(bool isPressed)
    {
      if (isPressed)
      {
        _startPos = _anchor.transform.position;
      }
      else
      {
        // On release the anchor returns to _startPos, which is the point of the last accepted
        // step.
        _anchor.transform.position = _startPos;
      }
    }

    void OnDrag(Vector2 delta)
    {
      // If the ray misses the floor layer, the drag event is ignored and the anchor stays where
      // it is.
      Vector3 worldPos = Vector3.zero;
      UICamera.MouseOrTouch touch = UICamera.currentTouch;

      RaycastHit hit;
      if (Physics.Raycast(_roomObjectEditor.GHController.GHCamera.Camera3D.ScreenPointToRay(touch.pos), out hit, 
        Mathf.Infinity, LayerMask.GetMask(new string[] { "Pellano Floor" })))
      {
        worldPos = hit.point;
        // The hit point is flattened to y = 0 so only x and z count toward the step test.
        worldPos.y = 0;
      }
      else
        return;

      _anchor.transform.position = worldPos;

      Vector3 deltaScale = _anchor.transform.position - _startPos;

      if (_directionIdx == 0)
      {
        // Example: start z 5 and anchor z 7.1 give a delta of 2.1, so the top expands and the
        // origin moves to 7.1 for the next step.
        if (deltaScale.z >= _deltaScaleThreshold)
        {
          _startPos = _anchor.transform.position;
          _roomObjectEditor.ExpandTop();
        }
        else if (deltaScale.z <= -_deltaScaleThreshold)
        {
          // The origin moves only when the shrink succeeds, so a refused shrink is tried again on
          // the next drag event.
          if (_roomObjectEditor.ShrinkTop())
            _startPos = _anchor.transform.position;
        }
      }
      else if (_directionIdx == 1)
      {
        if (deltaScale.x >= _deltaScaleThreshold)
        {
          _startPos = _anchor.transform.position;
          _roomObjectEditor.ExpandRight();
        }
        else if (deltaScale.x <= -_deltaScaleThreshold)
        {
          if (_roomObjectEditor.ShrinkRight())
            _startPos = _anchor.transform.position;
        }
      }
      else if (_directionIdx == 2)
      {
        // Bottom and left use the reversed sign: moving toward negative z or x expands them.
        if (deltaScale.z <= -_deltaScaleThreshold)
        {
          _startPos = _anchor.transform.position;
          _roomObjectEditor.ExpandBottom();
        }
        else if (deltaScale.z >= _deltaScaleThreshold)
        {
          if (_roomObjectEditor.ShrinkBottom())
            _startPos = _anchor.transform.position;
        }
      }
      else if (_directionIdx == 3)
      {
        if (deltaScale.x <= -_deltaScaleThreshold)
        {
          _startPos = _anchor.transform.position;
          _roomObjectEditor.ExpandLeft();
        }
        else if (deltaScale.x >= _deltaScaleThreshold)
        {
          if (_roomObjectEditor.ShrinkLeft())
            _startPos = _anchor.transform.position;
        }
      }
    }
  }
}
