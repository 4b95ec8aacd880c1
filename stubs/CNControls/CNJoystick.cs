// Replacement for the CN Controls touch library: an on-screen stick driven by the left mouse button
// standing in for a touch. While it is held, the stick's vector is the drag from where the press
// began over DragRadius pixels, no longer than 1.
using System;
using UnityEngine;

public abstract class CNAbstractController : MonoBehaviour
{
	public event Action<Vector3, CNAbstractController> ControllerMovedEvent;

	protected Vector3 CurrentAxisValues;

	public float GetAxis (string axisName)
	{
		return axisName == "Horizontal" ? CurrentAxisValues.x : axisName == "Vertical" ? CurrentAxisValues.y : 0;
	}

	protected void OnControllerMoved (Vector3 input)
	{
		if (ControllerMovedEvent != null)
			ControllerMovedEvent (input, this);
	}
}

public class CNJoystick : CNAbstractController
{
	public float DragRadius = 100;

	bool touching;
	Vector3 touchStart;

	void Update ()
	{
		if (!Input.GetMouseButton (0)) {
			touching = false;
			CurrentAxisValues = Vector3.zero;
			return;
		}
		if (!touching) {
			touching = true;
			touchStart = Input.mousePosition;
		}
		Vector3 drag = (Input.mousePosition - touchStart) / DragRadius;
		CurrentAxisValues = drag.magnitude > 1 ? drag.normalized : drag;
		if (CurrentAxisValues != Vector3.zero)
			OnControllerMoved (CurrentAxisValues);
	}
}
