/*
 * Combines several material replacers into one. They are tried in ascending order, and the first
 * non-null result wins. The chain reports the lowest order among its members.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace SoftMasking {
	public class MaterialReplacerChain : IMaterialReplacer {
		readonly List<IMaterialReplacer> _replacers;
		
		public int order { get; private set; }
		
		public MaterialReplacerChain(IEnumerable<IMaterialReplacer> replacers, IMaterialReplacer yetAnother) {
			_replacers = replacers.ToList();
			_replacers.Add(yetAnother);
			Initialize();
		}

		public Material Replace(Material material) {
			for (var i = 0; i < _replacers.Count; i++) {
				var result = _replacers[i].Replace(material);
				if (result != null)
					return result;
			}
			return null;
		}

		void Initialize() {
			_replacers.Sort((a, b) => a.order.CompareTo(b.order));
			// yetAnother was appended, so the list is never empty and index 0 exists even when
			// replacers is empty.
			order = _replacers[0].order;
		}
	}
}
