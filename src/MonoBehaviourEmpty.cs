/*
 * Keeps the GameObject carrying this component alive across scene loads.
 */
using UnityEngine;

public class MonoBehaviourEmpty : MonoBehaviour
{
	void Awake()
	{
		DontDestroyOnLoad(gameObject);
	}
}
