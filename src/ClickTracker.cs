/*
 * On each left-mouse press, or through the static SimulateClick, spawns a ClickObject under this
 * transform at 0.12 scale. The marker is placed half a unit in front of guiCamera at the given
 * screen point.
 */
using UnityEngine;

public class ClickTracker : MonoBehaviour
{
	public ClickObject clickObjectPrefab;

	public bool orthogonal = true;

	public Camera guiCamera;

	static ClickTracker instance=null;

	static public void SimulateClick(Vector2 mousePosition)
	{
		// Does nothing until Start has registered an instance. A simulated marker fades at once
		// instead of tracking the mouse.
		if (instance!=null)
			instance.AddClickObject(mousePosition, false);
	}

	void Start()
	{
		instance = this;
	}
	
	void Update()
	{
		if (Input.GetMouseButtonDown(0))
		{
			AddClickObject(Input.mousePosition, true);
		}
	}

	void AddClickObject(Vector2 mousePosition, bool waitForMouseUp)
	{
		ClickObject co = (ClickObject) Instantiate(clickObjectPrefab);
		co.Init(this, waitForMouseUp);
		co.transform.parent = transform;
		co.transform.localScale = Vector3.one * 0.12f;
		UpdatePosition(co.transform, mousePosition);
	}

	public void UpdatePosition(Transform t)
	{
		UpdatePosition(t, Input.mousePosition);
	}

	void UpdatePosition(Transform t, Vector2 mousePosition)
	{
		// A Vector2 gives ScreenToWorldPoint a depth of zero, so the forward offset pushes the
		// point half a unit out. In the perspective case, the point half a unit along the pick ray
		// is used instead.
		if (orthogonal)
		{
			t.position = guiCamera.ScreenToWorldPoint(mousePosition) + guiCamera.transform.forward * 0.5f;
		}
		else
		{
			Ray ray = guiCamera.ScreenPointToRay(mousePosition);
			t.position = ray.origin + ray.direction*0.5f;
		}
	}
}
