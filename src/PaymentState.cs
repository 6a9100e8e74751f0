/// <summary>
/// Same order as the Google purchase state.
/// </summary>
public enum PaymentState
{
    Purchased,
    Cancelled,
    Refunded
}
