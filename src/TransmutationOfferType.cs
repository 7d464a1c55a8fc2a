/// <summary>
/// What a transmutation offer gives up.
/// </summary>
public enum TransmutationOfferType
{
	Boost,
	Resource
}
