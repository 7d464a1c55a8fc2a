/// <summary>
/// Each frame, packs the diffuse, specular and rim colours into one matrix and sends it, together
/// with a doubled skin colour, to the target renderer's material.
/// </summary>
public class PirateShaderUpdate : UnityEngine.MonoBehaviour {
    public UnityEngine.Color skinColor;
    public UnityEngine.Color diffuseColor;
    public UnityEngine.Color specularColor;
    public UnityEngine.Color rimColor;
    public UnityEngine.Renderer targetRenderer;
    UnityEngine.Matrix4x4 matrix;
    public void Start() {
        // A new Matrix4x4 is all zeros, so column 3 stays zero because nothing writes it.
        matrix = new UnityEngine.Matrix4x4();
    }
    public void Update() {
        if (targetRenderer) {
            UnityEngine.Material material = this.targetRenderer.material;
            // Columns 0 to 2 hold the diffuse, specular and rim RGB values, each with w set to 0.
            this.matrix.SetColumn(0, new UnityEngine.Vector4(diffuseColor.r, diffuseColor.g, diffuseColor.b, 0f));
		    this.matrix.SetColumn(1, new UnityEngine.Vector4(specularColor.r, specularColor.g, specularColor.b, 0f));
		    this.matrix.SetColumn(2, new UnityEngine.Vector4(rimColor.r, rimColor.g, rimColor.b, 0f));
            material.SetMatrix("_ColorMatrix", this.matrix);
		    // Every component is doubled, alpha included; for example, a skin colour of 0.5 grey
		    // is sent as 1.0.
		    material.SetColor("_SkinColor", skinColor * 2f);
        }
    }
}
