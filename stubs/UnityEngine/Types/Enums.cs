// Stand-in for the Unity engine: the small enums src names (the constants it uses, with Unity's numbers).
namespace UnityEngine
{
	public enum AnimatorCullingMode { AlwaysAnimate = 0, CullCompletely = 2 }
	public enum AudioRolloffMode { Logarithmic = 0 }
	public enum CameraClearFlags { Skybox = 1, SolidColor = 2 }
	public enum EventType { Repaint = 7 }
	public enum FilterMode { Bilinear = 1, Trilinear = 2 }
	public enum FontStyle { Normal = 0, Italic = 2 }
	public enum ForceMode { Impulse = 1 }
	public enum KeyCode { Escape = 27 }
	public enum RenderTextureFormat { ARGB32 = 0 }
	public enum ScaleMode { StretchToFill = 0 }
	public enum TextureFormat { RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }
	public enum TextureWrapMode { Clamp = 1 }
	public enum TouchPhase { Began = 0, Moved = 1, Ended = 3, Canceled = 4 }
}
