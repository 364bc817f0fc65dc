// Stand-in for the Unity 4 engine (UnityEngine): GUI elements, immediate-mode GUI and gizmos (state only, nothing drawn).
namespace UnityEngine
{
	public class GUITexture : Behaviour
	{
		public Rect pixelInset;
	}

	public static class GUI
	{
		public static void DrawTexture(Rect position, Texture image)
		{
		}
	}

	public static class Gizmos
	{
		public static Color color = Color.white;

		public static void DrawLine(Vector3 from, Vector3 to)
		{
		}

		public static void DrawSphere(Vector3 center, float radius)
		{
		}
	}
}
