/*
 * Scrolls the shared material's main texture diagonally by 0.05 per second, wrapping the offset at
 * 1.
 */
using jp.co.Fentatro.CQGrowApp.Common;
using UnityEngine;

namespace jp.co.Fentatro.CQGrowApp
{
	public class BackgroundScroll : MonoBehaviour {
		float _speed = 0.05f;
		// Update is called once per frame
		void Update () {
			float offset = Mathf.Repeat(Time.time * _speed, 1);
			Vector2 v = new Vector2(offset, offset);
			GetComponent<Renderer>().sharedMaterial.SetTextureOffset ("_MainTex", v);
		}
	}
}
