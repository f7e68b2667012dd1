/*
 * Two GameObject pools use PooledObject as their slot type: ObjectPool clones a fixed number of
 * objects up front, while DynamicObjectPool clones one only when no free slot is left. GetObject
 * hands out the first free slot, marks it in use and returns its index through out. The caller
 * passes that index to ReleaseObject to give the slot back. While a slot is free its object is
 * deactivated and its renderer is disabled.
 */
using UnityEngine;
using System.Collections;

internal class PooledObject {
	public GameObject gameObject;
	public Renderer renderer;
	
	bool available_;
	
	/// <summary>
	/// The setter is inverted: true hides the object and false shows it. The template needs a
	/// Renderer on itself or a child, or this setter throws.
	/// </summary>
	public bool available {
		get { return available_; } 
		set {
			available_ = value;
			gameObject.active = !value;
			renderer.enabled = !value;
		}
	}
}

public class ObjectPool {
	PooledObject[] objects;
		
	public ObjectPool(GameObject templateObject, int maxCount) {
		objects = new PooledObject[maxCount];
		
		for(int k = 0; k < maxCount; k++) {
			objects[k] = new PooledObject();
			objects[k].gameObject = (GameObject) Object.Instantiate(templateObject);
			objects[k].renderer = (Renderer) objects[k].gameObject.GetComponentInChildren(typeof(Renderer));
			objects[k].available = true;
		}
	}
		
	/// <summary>
	/// Scans from index 0 in order. When every slot is taken it logs an error and returns null with
	/// index -1, which must not be passed to ReleaseObject.
	/// </summary>
	public GameObject GetObject(out int index) {
		for (int k = 0; k < objects.Length; k++) {
			if (objects[k].available) {
				objects[k].available = false;
				
				index = k;
				return objects[k].gameObject;
			}
		}
		
		Debug.LogError ("Doesn't have enough pooled objects");
		index = -1;
		return null;
	}
	
	/// <summary>
	/// The index must come from GetObject. A second release of the same index has no extra effect.
	/// </summary>
	public void ReleaseObject(int index) {
		objects[index].available = true;
	}
}


public class DynamicObjectPool {
	GameObject templateObject;
	LevelSetup levelSetup;

	ArrayList objects = new ArrayList();
	int warnLevel = 1;
		
	public DynamicObjectPool(GameObject templateObject_, int warnLevel_, LevelSetup levelSetup_) {	
		templateObject = templateObject_;
		warnLevel = warnLevel_;

		levelSetup = levelSetup_;
	}
		
	/// <summary>
	/// Slots are never removed, so an index stays valid. When a new clone is added, its index is
	/// the list count before the add: with three slots all busy, the new one gets index 3.
	/// </summary>
	public GameObject GetObject(out int index) {
		index = -1;
		
		for (int k = 0; k < objects.Count; k++) {
			PooledObject obj = (PooledObject) objects[k];
			if (obj.available) {
				index = k;
				break;
			}
		}
		
		if (index < 0) {
			PooledObject obj = new PooledObject();
			obj.gameObject = (GameObject) Object.Instantiate(templateObject);
			obj.renderer = (Renderer) obj.gameObject.GetComponentInChildren(typeof(Renderer));
			obj.available = true;
			
			MainController.ChangeMaterial(obj.gameObject, false, levelSetup);
			
			index = objects.Count;
			objects.Add(obj);
			
			// With warnLevel 1, the second clone logs a size of 2. The pool keeps growing after
			// the warning.
			if(objects.Count > warnLevel) {
				Debug.LogWarning ("Pool size (" + objects.Count + ") is bigger than expected level (" + warnLevel + ")");
			}	
		}
		
		PooledObject retObj = (PooledObject) objects[index];
		retObj.available = false;		
		return retObj.gameObject;
	}
	
	public void ReleaseObject(int index) {
		PooledObject obj = (PooledObject) objects[index];
		obj.available = true;
	}
}
