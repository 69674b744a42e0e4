/*
 * Declares a Preserve attribute and applies it to a memberless static class whose static
 * constructor refers to SQLitePersistentBlobCache through typeof.
 */
using System;
using Akavache;
using Akavache.Sqlite3;
using Splat;
using ReactiveUI;

#pragma warning disable 618

namespace eServiceXamarinFrontEnd
{
    [Preserve]
    public static class LinkerPreserve
    {
        static LinkerPreserve()
        {
            // If the class is ever initialised, this throws, and the exception message is the full
            // name of the cache type.
            throw new Exception(typeof(SQLitePersistentBlobCache).FullName);
        }
    }

    public class PreserveAttribute : Attribute
    {
        public PreserveAttribute()
        {
        }

    }

}
