/*
 * Stops the looped particle system, children included, effectDuration seconds after each enable,
 * and disables any CFX3_Demo_Translate on the same object.
 */
using UnityEngine;

[RequireComponent(typeof(ParticleSystem))]
public class CFX3_AutoStopLoopedEffect : MonoBehaviour
{
	private float timer = 0;
	public float effectDuration = 2.5f;
	void OnEnable()
	{
		timer = effectDuration;
	}
	
	void Update ()
	{
		// The timer ends at or below zero, so the stop runs only once per enable.
		if (timer > 0)
		{
			timer -= Time.deltaTime;
			if (timer <= 0)
			{
				particleSystem.Stop(true);
				
				// If any translations are added to the object, disable those too
				CFX3_Demo_Translate translateComponent = gameObject.GetComponent<CFX3_Demo_Translate>();
				if (translateComponent != null)
				{
					translateComponent.enabled = false;
				}
			}
		}
	}
}
