using UnityEngine;

namespace SoftMasking {
	/// <summary>
	/// Values of this class are used as input of <see cref="Mask"/> shader's _MaskChannel property.
	/// </summary>
	public static class MaskChannel {
		/// <summary>
		/// Reads only alpha channel of the mask texture.
		/// </summary>
		public static Color alpha = new Color(0, 0, 0, 1);
		
		/// <summary>
		/// Reads only red channel of the mask texture.
		/// </summary>
		public static Color red = new Color(1, 0, 0, 0);

		/// <summary>
		/// Reads only green channel of the mask texture.
		/// </summary>
		public static Color green = new Color(0, 1, 0, 0);

		/// <summary>
		/// Reads only blue channel of the mask texture.
		/// </summary>
		public static Color blue = new Color(0, 0, 1, 0);
		
		/// <summary>
		/// Converts color mask texture into grayscale <see cref="Mask"/>.
		/// </summary>
		public static Color gray = new Color(1, 1, 1, 0) / 3;
	}
}
