using UnityEngine;

/// <summary>
/// No analytics service is rebuilt: every hit is written to the log.
/// </summary>
public class AnalyticsManager : CustomUnitySingletonPersistent<AnalyticsManager>
{
	public void SendEventHit(string category, string action, string label, long value = 0)
	{
		print("Analytics event: " + category + " / " + action + " / " + label + " / " + value);
	}

	public void Transaction(string productId, decimal price, string currencyCode)
	{
		print("Analytics transaction: " + productId + " " + price + " " + currencyCode);
	}
}
