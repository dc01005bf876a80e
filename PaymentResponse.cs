using SelraLin;

/// <summary>
/// A store's answer to a purchase: whether it succeeded and, when it did, the store's proof that
/// the backend verifies.
/// </summary>
public class PaymentResponse
{
	#region Classes

	public interface PurchaseVerification
	{
		void AppendVerificationToRequest(Request req);
	}
	#endregion

	#region Member Fields

	public bool succeeded;
	public PurchaseVerification verification;

	#endregion

	public PaymentResponse(bool succeeded_, PurchaseVerification verification_)
	{
		succeeded = succeeded_;
		verification = verification_;
	}
}
