/*
 * Static constructor names SQLitePersistentBlobCache's type; the class carries the locally defined
 * Preserve attribute.
 */
using System;
using Akavache.Sqlite3;

namespace eServiceXamarinFrontEnd.Droid {

	[Preserve]
	public static class LinkerPreserve {

		static LinkerPreserve ()
		{
			throw new Exception (typeof (SQLitePersistentBlobCache).FullName);
		}
	}

	public class PreserveAttribute : Attribute {
	}
}
