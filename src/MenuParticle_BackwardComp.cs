/*
 * On start, decides whether the listed particle objects run at all: on iPhone builds of the four
 * generations checked below and on any Android device they are deactivated, and everywhere else
 * they stay active and each emitter is pre-run.
 */
using UnityEngine;

public class MenuParticle_BackwardComp : MonoBehaviour {
	
	public GameObject[] particles;
	
	
	// Use this for initialization
	void Start () {
		
		bool gt4 = true;
		
			if(Application.platform == RuntimePlatform.IPhonePlayer)
			{
				if (iPhoneSettings.generation  ==  iPhoneGeneration.iPhone)
				{	
					gt4 = false;
				}
				if (iPhoneSettings.generation  ==  iPhoneGeneration.iPodTouch1Gen)
				{	
					gt4 = false;
				}
				if (iPhoneSettings.generation  ==  iPhoneGeneration.iPhone3G)
				{	
					gt4 = false;
				}
				if (iPhoneSettings.generation  ==  iPhoneGeneration.iPodTouch2Gen)
				{	
					gt4 = false;
				}
			}
			else if(Application.platform  == RuntimePlatform.Android)
			{
				gt4 = false;
			}
	
		// Every element of particles gets the same active state, so each entry must be assigned or
		// the loop throws.
		for (int i=0; i < particles.Length; i++)
		{
			particles[i].active = gt4;
			if (gt4 == true)
			{
				// Ten steps of 0.5 seconds advance each emitter by 5 seconds in total before the
				// first frame, so the particles are already spread out when the menu appears.
				particles[i].particleEmitter.Simulate(0.5f);
				particles[i].particleEmitter.Simulate(0.5f);
				particles[i].particleEmitter.Simulate(0.5f);
				particles[i].particleEmitter.Simulate(0.5f);
				particles[i].particleEmitter.Simulate(0.5f);
				particles[i].particleEmitter.Simulate(0.5f);
				particles[i].particleEmitter.Simulate(0.5f);
				particles[i].particleEmitter.Simulate(0.5f);
				particles[i].particleEmitter.Simulate(0.5f);
				particles[i].particleEmitter.Simulate(0.5f);
			}
		}
	}
}
