/*
 * Immutable event data carrying the graph data collection from before a change and the one after
 * it, plus a flag telling whether the name changed.
 */
using System;

namespace PRIROLOR.Platform.Presentation.Contour
{
    public class GraphDataChangedEventArgs : EventArgs
    {
        private readonly IGraphDataCollection oldData;

        private readonly IGraphDataCollection newData;

        private readonly bool nameChanged;

        /// <summary>
        /// Stores the references as given; nothing checks them for null or for being the same
        /// collection.
        /// </summary>
        public GraphDataChangedEventArgs(IGraphDataCollection oldData, IGraphDataCollection newData, bool nameChanged)
        {
            this.oldData = oldData;
            this.newData = newData;
            this.nameChanged = nameChanged;
        }

        /// <summary>
        /// Meant for changes that leave the name alone, so NameChanged reads false.
        /// </summary>
        public GraphDataChangedEventArgs(IGraphDataCollection oldData, IGraphDataCollection newData) : this(oldData, newData, false) { }
        
        public IGraphDataCollection OldData
        {
            get { return oldData; }
        }

        public IGraphDataCollection NewData
        {
            get { return newData; }
        }

        public bool NameChanged
        {
            get { return nameChanged; }
        }
    }
}
