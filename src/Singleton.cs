using UnityEngine;

/// <summary>
/// Base of the scene's single components: inst is the one live T in the scene, found also while
/// its object is inactive, and made on a new object when the scene has none.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T instance;

	public static T inst
	{
		get
		{
			// A destroyed instance compares equal to null, so a new scene's object is found again.
			if (instance == null)
			{
				instance = (T)FindObjectOfType(typeof(T), true);
				if (instance == null)
				{
					instance = new GameObject(typeof(T).Name).AddComponent<T>();
				}
			}
			return instance;
		}
	}
}
