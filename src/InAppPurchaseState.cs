public enum InAppPurchaseState
{
	/// <summary>
	/// Final or pending state of a store transaction.
	/// </summary>
	Purchased,		// Transaction completed successfully.
	Failed,			// Transaction failed. Additional information about the error can be found in the error property.
	Deferred,		// The transaction is in the queue, but its final status is pending external action such as Ask to Buy.
	Restored		// Transaction was restored from user's purchase history.
}
