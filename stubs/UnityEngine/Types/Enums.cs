// Stand-in for the Unity engine: the small enums src names (only the constants it uses).
namespace UnityEngine
{
	public enum AnimatorCullingMode { AlwaysAnimate, CullCompletely }
	public enum AudioRolloffMode { Logarithmic }
	public enum CameraClearFlags { Skybox, SolidColor }
	public enum EventType { Repaint }
	public enum FilterMode { Bilinear, Trilinear }
	public enum FontStyle { Normal, Italic }
	public enum ForceMode { Impulse }
	public enum KeyCode { Escape }
	public enum RenderTextureFormat { ARGB32 }
	public enum ScaleMode { StretchToFill }
	public enum TextureFormat { RGB24, RGBA32, ARGB32 }
	public enum TextureWrapMode { Clamp }
	public enum TouchPhase { Began, Moved, Ended, Canceled }
}
