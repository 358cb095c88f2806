using UnityEngine;
using System.Collections;

[RequireComponent(typeof(ParticleSystem))]
public class CFX_AutoDestructShuriken : MonoBehaviour
{
	public bool OnlyDeactivate;

	void OnEnable()
	{
		StartCoroutine("CheckIfAlive");
	}

	/// <summary>
	/// Switches the effect on; CheckIfAlive switches it off, or destroys it, once it has played.
	/// </summary>
	public void Activate()
	{
		gameObject.SetActive(true);
	}

	IEnumerator CheckIfAlive()
	{
		while (true)
		{
			yield return new WaitForSeconds(0.5f);
			// IsAlive(true) also counts child systems, so the object stays until every nested
			// emitter has finished; checked every half second.
			if (!GetComponent<ParticleSystem>().IsAlive(true))
			{
				if (OnlyDeactivate)
				{
					gameObject.SetActive(false);
				}
				else
					GameObject.Destroy(gameObject);
				// Ends the coroutine after deactivating, so re-enabling starts a fresh check from
				// OnEnable.
				break;
			}
		}
	}
}
