using UnityEngine;

namespace SoftMasking {
	/// <summary>
	/// Gives a replacement for a material, or null when it does not handle it. Lower orders are
	/// tried first.
	/// </summary>
	public interface IMaterialReplacer {
		int order { get; }
		Material Replace(Material material);
	}
}
