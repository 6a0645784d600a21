using UnityEngine;

/// <summary>
/// Singleton base: Instance is the component of type T on the scene, set in Awake and null when
/// there is none. Derived classes must not declare Awake or OnDestroy, since Unity would call only
/// theirs.
/// </summary>
public class AresBehaviour<T> : MonoBehaviour where T : MonoBehaviour
{
	public static T Instance { get; private set; }

	void Awake()
	{
		Instance = this as T;
	}

	void OnDestroy()
	{
		// A newer instance that took over is left in place.
		if (object.ReferenceEquals(Instance, this))
		{
			Instance = null;
		}
	}
}
