/// <summary>
/// Carries the currency popup type chosen by the caller into the popup.
/// </summary>
public class GetCurrencyPopupParameters : GUI3DPopupParameters
{
	public GetCurrencyPopupType type;

	public GetCurrencyPopupParameters(GetCurrencyPopupType type)
	{
		this.type = type;
	}
}
