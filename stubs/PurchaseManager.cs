// Stand-in for the billing service: it answers unpaid.
using UnityEngine;

public class PurchaseManager {
	public static PurchaseManager Instance = new PurchaseManager ();
	public static int purchaseId;
	// Only a test sets this, to make a purchase pay.
	public bool answersPaid;

	public void Purchase (int id, System.Action onPaid) {
		purchaseId = id;
		if (answersPaid) {
			onPaid ();
		} else {
			Host.Output ("purchase " + id + " not paid");
		}
	}
}
