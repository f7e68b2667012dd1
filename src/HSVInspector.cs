/*
 * A debug view. Start sends every camera present at that moment into a 480x320 render texture and
 * shows that texture on a plane on layer 30. A new orthographic camera sees only that layer. The
 * keys h, s, v and n set the material's _Mode to 0 to 3. The key l toggles lightmaps by swapping
 * renderer shaders between Lightmapped and Textured.
 */
using System;
using UnityEngine;

public class HSVInspector : MonoBehaviour
{
	private int mode;
	private Material renderTargetMaterial;
	private GameObject plane;
	private bool lightmapsOn = true;

	void Start()
	{
		RenderTexture rt = new RenderTexture(480, 320, 24);
		rt.name = "_ColorTexture";

		UnityEngine.Object[] cameras = FindObjectsOfType(typeof(Camera));
		// This runs before _ColorCamera is created, so the new camera still renders to the screen.
		foreach (Camera cam in cameras)
		{
			cam.targetTexture = rt;
		}

		renderTargetMaterial = new Material(Shader.Find("HSVInspector"));
		renderTargetMaterial.mainTexture = rt;

		float distance = 10;
		int layer = 30;

		plane = GameObject.CreatePrimitive(PrimitiveType.Plane);
		plane.name = "_ColorPlane";
		plane.renderer.material = renderTargetMaterial;
		plane.layer = layer;
		plane.transform.localPosition = new Vector3(0, 0, distance);
		// A plane primitive is 10 units across, so scales of 1.5 and 1 make it 15 by 10 units.
		// That matches the view height of twice orthographicSize 5.
		plane.transform.localScale = new Vector3(distance * rt.width / rt.height / 10.0f, 1, distance / 10.0f);
		plane.transform.localEulerAngles = new Vector3(90, 180, 0);

		GameObject cameraGameObject = new GameObject();
		cameraGameObject.name = "_ColorCamera";
		cameraGameObject.AddComponent(typeof(Camera));

		Camera cam2 = cameraGameObject.camera;
		cam2.name = "_ColorCamera";
		cam2.cullingMask = 1 << layer;
		cam2.orthographic = true;
		cam2.orthographicSize = distance / 2.0f;
	}

	private void SetMode(int m)
	{
		mode = m;
		renderTargetMaterial.SetFloat("_Mode", mode);
		plane.renderer.material.SetFloat("_Mode", mode);
	}

	void Update()
	{
		if (Input.GetKey("h"))
		{
			SetMode(0);
		}
		else if (Input.GetKey("s"))
		{
			SetMode(1);
		}
		else if (Input.GetKey("v"))
		{
			SetMode(2);
		}
		else if (Input.GetKey("n"))
		{
			SetMode(3);
		}
		if (Input.GetKeyDown("l"))
		{
			lightmapsOn = !lightmapsOn;
		}

		// Every frame, renderers still on the other shader are switched, so one press of l
		// converts them all on the next Update.
		Shader lightmapped = Shader.Find(lightmapsOn ? "Lightmapped" : "Textured");
		string oldname = !lightmapsOn ? "Lightmapped" : "Textured";

		UnityEngine.Object[] objects = FindObjectsOfType(typeof(Renderer));

		foreach (Renderer r in objects)
		{
			if (r.material.shader.name == oldname)
			{
				r.material.shader = lightmapped;
			}
		}
		
	}
}
