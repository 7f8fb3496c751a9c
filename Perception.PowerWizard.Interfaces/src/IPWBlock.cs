using System.Collections.ObjectModel;

namespace Perception.PowerWizard.Interfaces
{
    /// <summary>
    /// A (logical) block
    /// </summary>
    public interface IPWBlock : IPWBlockLocation, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// The diagram this block is a part of
        /// </summary>
        IPWDiagram Diagram { get; }

        /// <summary>
        /// The name of the block
        /// </summary>
        string Name { get; set; }

        /// <summary>
        /// The inputs of the block
        /// </summary>
        ObservableCollection<IPWBlockConnector> Inputs { get; }

        /// <summary>
        /// The outputs of the block
        /// </summary>
        ObservableCollection<IPWBlockConnector> Outputs { get; }

        /// <summary>
        /// Array of all inputs and outputs
        /// </summary>
        ReadOnlyCollection<IPWBlockConnector> InAndOutputs { get; }

        /// <summary>
        /// Slicer for this block. The slicer may be used for slicing data to be used
        /// in data cycles, e.g. for triggering simple faults on cycles
        /// </summary>
        IPWDataSlicer DataSlicer { get; }

        /// <summary>
        /// Prepend a block update that defers all Delta changes to all following block updates
        /// until <see cref="EndDefer"/> is called. On <see cref="EndDefer"/> all block updates
        /// and delta updates are sent as a larger update after the current one in the current viewport.
        /// Use BeginDefer just before doing a number of block updates occuring after each other and disconnected
        /// so there's no order guaranteed for these updates either.
        /// This function is supposed to speed up connection or placing of multiple blocks.
        /// </summary>
        void BeginDefer();

        /// <summary>
        /// See <see cref="BeginDefer"/>.
        /// </summary>
        void EndDefer();

        /// <summary>
        /// The large image of the block. May be null.
        /// This image should have a size of 32 x 32 pixels. This image is only used for specific implementations 
        /// that need an own implementation of this interface.
        /// </summary>
        byte[] LargeImage { get; set; }

        /// <summary>
        /// The small image of the block. May be null.
        /// This image should have a size of 16 x 16 pixels. This image is only used for specific implementations 
        /// that need an own implementation of this interface.
        /// </summary>
        byte[] SmallImage { get; set; }
    }
}
