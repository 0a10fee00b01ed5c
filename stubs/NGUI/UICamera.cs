// Stands in for NGUI's UICamera: the touch state src reads, the global press/drag-end hooks, and the
// delivery of NGUI's event messages (OnPress, OnClick, OnDrag, OnDragEnd ...) to the behaviours of a
// GameObject, as a touch would, so that a test or the start program can press and click.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class UICamera : MonoBehaviour
{
	public class MouseOrTouch
	{
		public Vector2 pos;
		public Vector2 delta;
	}

	public delegate void BoolDelegate(GameObject go, bool state);
	public delegate void VoidDelegate(GameObject go);

	public static BetterList<UICamera> list = new BetterList<UICamera>();
	public static BoolDelegate onPress;
	public static VoidDelegate onDragEnd;
	public static MouseOrTouch currentTouch;
	public static int currentTouchID = -1;
	public static List<MouseOrTouch> activeTouches = new List<MouseOrTouch>();
	public static Vector2 lastEventPosition;

	private Camera _camera;

	public Camera cachedCamera
	{
		get
		{
			if (_camera == null) _camera = GetComponent<Camera>();
			return _camera;
		}
	}

	private void Awake()
	{
		list.items.Add(this);
	}

	private void OnDestroy()
	{
		list.items.Remove(this);
	}

	/// <summary>Presses (isDown) or releases the object with the mouse at lastEventPosition.</summary>
	public static void Press(GameObject go, bool isDown)
	{
		currentTouchID = -1;
		currentTouch = new MouseOrTouch { pos = lastEventPosition };
		if (onPress != null) onPress(go, isDown);
		Notify(go, "OnPress", isDown);
	}

	/// <summary>A full click: press, release, then OnClick.</summary>
	public static void Click(GameObject go)
	{
		Press(go, true);
		Press(go, false);
		Notify(go, "OnClick", null);
	}

	/// <summary>Drags the object by delta (OnDrag), as a moving touch does.</summary>
	public static void Drag(GameObject go, Vector2 delta)
	{
		lastEventPosition = lastEventPosition + delta;
		currentTouch = new MouseOrTouch { pos = lastEventPosition, delta = delta };
		Notify(go, "OnDrag", delta);
	}

	/// <summary>Ends a drag on the object (the onDragEnd hook, then OnDragEnd).</summary>
	public static void EndDrag(GameObject go)
	{
		if (onDragEnd != null) onDragEnd(go);
		Notify(go, "OnDragEnd", null);
	}

	/// <summary>
	/// Calls funcName on every behaviour of an active object that declares it (private ones too),
	/// with obj as its one argument, or with none when obj is null.
	/// </summary>
	public static void Notify(GameObject go, string funcName, object obj)
	{
		if (go == null || !go.activeInHierarchy) return;
		foreach (MonoBehaviour behaviour in go.transform.GetComponents<MonoBehaviour>())
		{
			if (behaviour == null) continue;
			MethodInfo method = FindMessage(behaviour.GetType(), funcName, obj);
			if (method == null) continue;
			try
			{
				method.Invoke(behaviour, method.GetParameters().Length == 0 ? null : new object[] { obj });
			}
			catch (TargetInvocationException e)
			{
				System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
			}
		}
	}

	private static MethodInfo FindMessage(System.Type type, string name, object arg)
	{
		const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		for (System.Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
		{
			foreach (MethodInfo m in t.GetMethods(flags))
			{
				if (m.Name != name) continue;
				ParameterInfo[] ps = m.GetParameters();
				if (arg == null && ps.Length == 0) return m;
				if (arg != null && ps.Length == 1 && ps[0].ParameterType.IsInstanceOfType(arg)) return m;
			}
		}
		return null;
	}
}
