using UnityEngine;

/// <summary>
/// The chosen car, kept across scene loads. It sits in the menu scene; the copy made when the menu
/// loads again removes itself.
/// </summary>
public class Shared : MonoBehaviour
{
	public static Shared instance;

	public GameObject playerCar;

	/// <summary>
	/// The Resources name of the chosen car.
	/// </summary>
	public string playerCarName;

	void Awake()
	{
		if (instance != null)
		{
			DestroyObject(gameObject);
			return;
		}
		instance = this;
		DontDestroyOnLoad(gameObject);
	}
}
