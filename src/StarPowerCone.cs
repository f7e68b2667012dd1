/*
 * Short-lived cone effects: Spawn creates a burst of cones under a parent, and each cone scrolls
 * its texture, fades its colour toward endColor, then destroys itself and its material.
 */
using UnityEngine;

public class StarPowerCone : MonoBehaviour
{
		Material material;
		public Color endColor = Color.black;
		float time;
		float speed = 1;

		public void Init ()
		{
				// renderer.material gives this renderer its own material instance, which is why
				// Update destroys it with the object.
				material = renderer.material;
				material.renderQueue = 2004;
		}

		public static void Spawn (StarPowerCone starPowerConePrefab, Transform parent, bool rightSide, int position, bool lastStar)
		{
				// A last star gives 10 larger, slower cones stretched threefold along z; otherwise
				// 2 small ones, each with a random roll and random scale and speed factors.
				float speed = lastStar ? 0.7f : 1;
				float scale = lastStar ? 1.5f : 0.6f;
				int count = lastStar ? 10 : 2;
				for (int i = 0; i < count; ++i)
				{
						StarPowerCone spc = SpawnInternal (starPowerConePrefab, parent, rightSide, position, Rand.RandFloat (360));
						Vector3 ls = spc.transform.localScale;
						ls *= Rand.RandFloat (0.6f, 1.2f) * scale;
						if (lastStar)
						{
								ls.z *= 3;
						}
						spc.transform.localScale = ls;
						spc.speed = Rand.RandFloat (0.8f, 1.2f) * speed;
				}
		}

		static StarPowerCone SpawnInternal (StarPowerCone starPowerConePrefab, Transform parent, bool rightSide, int position, float rot)
		{
				StarPowerCone cone = (StarPowerCone)GameObject.Instantiate (starPowerConePrefab);
				cone.transform.parent = parent;
				cone.transform.localPosition = Vector3.zero;
				// position spreads pitch from -20 to 20 degrees in thirds, so 0 gives -20 and 3
				// gives 20; the left side adds 180 degrees of yaw.
				cone.transform.localEulerAngles = new Vector3 (Mathf.Lerp (-20, 20, position / 3.0f), rightSide ? 0 : 180, rot);
				float scale = 0.3f;
				cone.transform.localScale = new Vector3 (scale, scale, scale);
				cone.Init ();
				return cone;
		}

		void Update ()
		{
				time += Time.deltaTime * speed;
				material.mainTextureOffset = new Vector2 (-time * 10, 0);
				// The colour reaches endColor when time reaches 1 / (3 * speed); destruction
				// follows after 0.5 / speed seconds, about 0.71 seconds at speed 0.7.
				float factor = Mathf.Clamp (time * 3 * speed, 0, 1);
				material.color = Color.Lerp (Color.white, endColor, factor);
				if (time > 0.5f)
				{
						Destroy (material);
						Destroy (gameObject);
				}
		}
}
