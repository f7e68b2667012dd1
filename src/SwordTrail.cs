/*
 * Poses a bone chain as a trail behind targetBone. LateUpdate keeps one targetBone pose per bone,
 * newest first, sampled every kBoneDeltaTime seconds; bone 0 takes the current pose and bone i the
 * pose from i * kBoneDeltaTime * lengthFactor seconds ago, interpolated between neighbouring
 * samples. A length factor of 0 or less hides the trail mesh.
 */
using System;
using System.Collections;
using UnityEngine;

public class SwordTrail : MonoBehaviour
{
		public Transform targetBone;

		private const float kBoneDeltaTime = 0.051f;
		private GameObject trailMesh;
		private ArrayList bones = new ArrayList ();
		private ArrayList trans = new ArrayList ();

		private float lengthFactor = 1.0f;

		public void SetLengthFactor (float value)
		{
				lengthFactor = value;
				trailMesh.active = lengthFactor > 0;
		}

		void Awake ()
		{
				// Bones are the direct children whose names begin with Bone0, in child order;
				// SetLengthFactor needs the SwordTrail child found here, so Awake must run first.
				foreach (Transform t in transform)
				{
						if (t.name.IndexOf ("Bone0") == 0)
						{
								bones.Add (t);
						}
						else if (t.name == "SwordTrail")
						{
								trailMesh = t.gameObject;
						}
				}
		
				trailMesh.renderer.material.renderQueue = 2001;
		}

		void LateUpdate ()
		{
				// The first call seeds the history with the current pose at times spaced
				// kBoneDeltaTime into the past.
				if (trans.Count == 0)
				{
						for (int i = 0; i < bones.Count; i++)
						{
								TransformInfo curInfo;
								curInfo.time = Time.time - i * kBoneDeltaTime;
								curInfo.pos = targetBone.position;
								curInfo.rot = targetBone.rotation;
								trans.Add (curInfo);
						}
				}

				// add new trans point to beginning every kBoneDeltaTime
				TransformInfo ti = (TransformInfo)trans [0];
				if (ti.time <= Time.time - kBoneDeltaTime)
				{
						ti.time = Time.time;
						ti.pos = targetBone.position;
						ti.rot = targetBone.rotation;
						trans.Insert (0, ti);
						trans.Remove (trans [trans.Count - 1]);
				}

				// world pos, rotation = top bone head
				transform.position = targetBone.position;

				// root segment
				Transform bone0 = (Transform)bones [0];
				bone0.position = targetBone.position;
				bone0.rotation = targetBone.rotation;

				int lastT = 1;
				for (int i = 1; i < bones.Count; i++)
				{
						Transform bone = (Transform)bones [i];
						// lastT only moves forward, at most one sample per bone; with lengthFactor
						// 0.5, bone 2 looks back 0.051 s and lies between the samples just newer
						// and older than that time.
						float findTime = Time.time - i * kBoneDeltaTime * lengthFactor;
						// search last result
						TransformInfo curInfo = (TransformInfo)trans [lastT];
						if (findTime < curInfo.time)
						{
								lastT++;
								curInfo = (TransformInfo)trans [lastT];
						}
						TransformInfo preInfo = (TransformInfo)trans [lastT - 1];

						// set pos, rot
						float lerpTime = (findTime - preInfo.time) / (curInfo.time - preInfo.time);	
						bone.position = Vector3.Lerp (preInfo.pos, curInfo.pos, lerpTime);
						bone.rotation = Quaternion.Slerp (preInfo.rot, curInfo.rot, lerpTime);
				}
		}
}
