// Stand-in for the app store's in-app billing: payments are not enabled here, so no purchase goes through. Only a test's own call may set it to paid.
using System;
using UnityEngine;

public static class AppStoreBilling
{
	/// <summary>
	/// Set by a test alone: the store then takes payment and hands back a receipt.
	/// </summary>
	public static bool Paid;

	private static int _orders;

	public static bool CanMakePayments { get { return Paid; } }

	/// <summary>
	/// Asks the store to sell a product; the store answers on a later frame, after its own dialog. Unpaid, it answers
	/// that the purchase was not made; paid, it answers with the purchase's receipt and its signature.
	/// </summary>
	public static void Purchase(string productId, Action<string, string> purchased, Action<string> failed)
	{
		StoreDialog dialog = new GameObject("AppStoreBilling").AddComponent<StoreDialog>();
		if (!Paid)
		{
			dialog.Answer = () => failed("In-app purchases are not enabled on this device.");
			return;
		}
		int order = ++_orders;
		dialog.Answer = () => purchased("{\"orderId\":\"order." + order + "\",\"productId\":\"" + productId + "\"}", "signed." + order);
	}

	/// <summary>
	/// The store's own dialog: it gives its answer on the next frame and is gone.
	/// </summary>
	private class StoreDialog : MonoBehaviour
	{
		public Action Answer;

		private void Update()
		{
			Destroy(gameObject);
			Answer();
		}
	}
}
