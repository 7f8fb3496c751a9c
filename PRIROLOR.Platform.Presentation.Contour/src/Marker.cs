/*
 * Base type for named chart markers that hold an immutable name, id and category, with renaming
 * done by cloning a marker through a subclass hook.
 */
using System.Windows;

namespace PRIROLOR.Platform.Presentation.Contour
{
    public abstract class Marker
    {
        /// <summary>
        /// The initial values are always replaced by the constructor, which stores whatever it is
        /// given, including null.
        /// </summary>
        private readonly string name = string.Empty;
        private readonly string id = string.Empty;
        private readonly MarkerCategory category = MarkerCategory.Info;

        public string Name
        {
            get
            {
                return this.name;
            }
        }

        public string Id
        {
            get
            {
                return this.id;
            }
        }

        public MarkerCategory Category
        {
            get
            {
                return this.category;
            }
        }

        public Marker(string name, string id, MarkerCategory category)
        {
            this.name = name;
            this.id = id;
            this.category = category;
        }

        /// <summary>
        /// Subclasses build the renamed copy; the result is returned as object and cast in
        /// CloneWithNewName.
        /// </summary>
        protected abstract object OnCloneWithNewName(string name);

        public Marker CloneWithNewName(string name)
        {
            // The as cast yields null if the subclass returns something that is not a Marker.
            return this.OnCloneWithNewName(name) as Marker;
        }
    }
}
