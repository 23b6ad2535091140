// Stand-in for the app store's in-app billing: payments are not enabled here, so no purchase goes through. Only a test's own call may set it to paid.
using System;

public static class AppStoreBilling
{
	/// <summary>
	/// Set by a test alone: the store then takes payment and hands back a receipt.
	/// </summary>
	public static bool Paid;

	private static int _orders;

	public static bool CanMakePayments { get { return Paid; } }

	/// <summary>
	/// Asks the store to sell a product. Unpaid, the store answers that the purchase was not made; paid, it answers
	/// with the purchase's receipt and its signature.
	/// </summary>
	public static void Purchase(string productId, Action<string, string> purchased, Action<string> failed)
	{
		if (!Paid)
		{
			failed("In-app purchases are not enabled on this device.");
			return;
		}
		_orders++;
		purchased("{\"orderId\":\"order." + _orders + "\",\"productId\":\"" + productId + "\"}", "signed." + _orders);
	}
}
