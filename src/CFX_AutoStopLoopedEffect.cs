using UnityEngine;

[RequireComponent(typeof(ParticleSystem))]
public class CFX_AutoStopLoopedEffect : MonoBehaviour
{
	public float effectDuration = 2.5f; // Duration in seconds.

	float d; // Delta time to count

	/// <summary>
	/// Countdown restarts each time the object is enabled, so pooled effects work again.
	/// </summary>
	void OnEnable()
	{
		d = effectDuration;
	}

	void Update()
	{
		if (d > 0f)
		{
			d -= Time.deltaTime;

			// Stop(true) also stops child systems; particles already emitted finish their
			// lifetime.
			if (d <= 0f)
			{
				// Stop emission
				GetComponent<ParticleSystem>().Stop(true);
				CFX_Demo_Translate translator = gameObject.GetComponent<CFX_Demo_Translate>();

				// Stop translation
				if (translator != null)
					translator.enabled = false;
			}
		}
	}
}
