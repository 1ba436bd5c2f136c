/*
 * Forwards its public StartPurchase call to IAPManager's static purchase entry.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

public class TestIAPButtonComponent : MonoBehaviour
{
	public void StartPurchase()
	{
		IAPManager.StartPurchase ();
	}
}
