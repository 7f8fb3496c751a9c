/*
 * Fixed list of cursors built from a sequence through Create or Empty, with lookup by name; the
 * lookup returns the first cursor whose name matches exactly, or null for a null or empty name.
 */
namespace PRIROLOR.Platform.Presentation.Contour
{
    using System.Collections.Generic;
    using System.Linq;

    public sealed class CursorReadOnlyCollection : FixedCollection<ICursor>
    {
        private CursorReadOnlyCollection(IEnumerable<ICursor> list)
            : base(list)
        {
        }

        public static CursorReadOnlyCollection Create(IEnumerable<ICursor> list)
        {
            return new CursorReadOnlyCollection(list);
        }

        public static CursorReadOnlyCollection Empty()
        {
            return Create(new ICursor[0]);
        }

        //---

        public ICursor this[string name]
        {
            get
            {
                if (string.IsNullOrEmpty(name)) return null;
                return this.FirstOrDefault(x => { return x.Name == name; });
            }
        }
    }
}
