/*
 * Clears the wrapped list on Dispose, so a using block empties it on exit.
 */
using System;
using System.Collections.Generic;

namespace SoftMasking {
	struct ClearListAtExit<T> : IDisposable {
		readonly List<T> _list;
		public ClearListAtExit(List<T> list) {
			_list = list;
		}
		public void Dispose() {
			_list.Clear();
		}
	}
}
