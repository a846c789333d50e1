// Stand-in for Unity's Camera: held settings and a simple perspective model (vertical field of view, screen aspect, looking along forward).
using System.Linq;

namespace UnityEngine {
	public class Camera : Behaviour {
		public float fieldOfView { get; set; } = 60f;
		public bool orthographic { get; set; }
		public float depth { get; set; }
		public int cullingMask { get; set; } = -1;
		public RenderTexture targetTexture { get; set; }

		static Camera[] Enabled() { return Object.ActiveComponents(typeof(Camera)).Cast<Camera>().Where(c => c.enabled).ToArray(); }
		public static Camera main { get { return Enabled().FirstOrDefault(c => c.CompareTag("MainCamera")); } }
		public static Camera[] allCameras { get { return Enabled(); } }

		public float aspect { get { return Screen.height == 0 ? 1f : (float)Screen.width / Screen.height; } }
		// Nothing is drawn: the stand-in has no renderer.
		public void Render() { }

		// Half the view's extent at distance 1 along forward, in screen x and y.
		float HalfHeight { get { return Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); } }
		Vector3 ViewDirection(Vector3 screen) {
			float nx = Screen.width == 0 ? 0 : screen.x / Screen.width * 2f - 1f, ny = Screen.height == 0 ? 0 : screen.y / Screen.height * 2f - 1f;
			var t = transform;
			return t.forward + t.right * (nx * HalfHeight * aspect) + t.up * (ny * HalfHeight);
		}
		public Ray ScreenPointToRay(Vector3 position) { return new Ray(transform.position, ViewDirection(position).normalized); }
		public Vector3 ScreenToWorldPoint(Vector3 position) { return transform.position + ViewDirection(position) * position.z; }
		public Vector3 WorldToScreenPoint(Vector3 position) {
			var local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			if (local.z == 0) return new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0);
			float nx = local.x / (local.z * HalfHeight * aspect), ny = local.y / (local.z * HalfHeight);
			return new Vector3((nx + 1f) * 0.5f * Screen.width, (ny + 1f) * 0.5f * Screen.height, local.z);
		}
	}
}
