/*
 * Marker attribute with no members, applicable only to classes.
 */
using System;

namespace SoftMasking {
	[AttributeUsage(AttributeTargets.Class)]
	public class GlobalMaterialReplacerAttribute : Attribute {
	}
}
