/// <summary>
/// Layer constants; the shadow caster and ragdoll mask share one value.
/// </summary>
public class LayerConstants
{
	public const int LAYER_ROOM = 256;
	public const int LAYER_SHADOW_CASTER = 1024;
	public const int LAYER_RAGDOLL_MASK = 1024;
}
