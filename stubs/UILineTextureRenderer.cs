// Stand-in for UnityEngine.UI.Extensions.UILineTextureRenderer (the UI Extensions plug-in), which
// can't be had here: it keeps the line's points and colour and draws nothing.
using UnityEngine;

namespace UnityEngine.UI.Extensions {
	public class UILineTextureRenderer : UnityEngine.UI.Graphic {
		public Vector2[] Points;
	}
}
