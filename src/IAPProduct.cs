/// <summary>
/// Holds one store product's id, display texts, price and the store's own product object.
/// </summary>
public class IAPProduct
{
    public string id;
    public string name;
    public string description;
    public string localizedPrice;
    public string priceCurrencyCode;
    public double priceAmount;
    public object nativeProduct;
}
