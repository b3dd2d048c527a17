/*
 * Returns a fixed product name string through a static method.
 */
using UnityEngine;

public class MenuPolicySetup : MonoBehaviour
{
	public static string GetProductName()
	{
		return "Real Drift King";
	}
}
