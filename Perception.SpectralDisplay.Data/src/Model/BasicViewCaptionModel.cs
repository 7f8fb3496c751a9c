/*
 * Supplies a fixed, inert caption model for a view. The caption always reports itself hidden and
 * offers no list of view types. Subscriptions to ViewChangeRequest are dropped, and every
 * view-change command does nothing. Only the view type is written when the object is serialized.
 * ShowViewMenu is the only member that keeps a value set by a caller.
 */
using System;
using System.Collections.Generic;

using DevExpress.Utils;

using Perception.Components;

using Perception.Core;

namespace Perception.SpectralDisplay.Data.Model
{
    using System.Runtime.Serialization;

    using Perception.Core.Property;
    using Perception.Interfaces;

    internal class BasicViewCaptionModel : PropertyChanged, IViewCaptionModel, ISerializable
    {
        private readonly ViewType _viewType;

        #region IViewCaptionModel 

        private const string c_ViewType = "ViewType";
        #endregion
        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue(c_ViewType, _viewType);
        }

        bool IViewCaptionModel.ViewCaptionVisible
        {
            get { return false; }
        }

        ViewType IViewCaptionModel.ViewType
        {
            get { return _viewType; }  
        }

        bool IViewCaptionModel.ShowViewMenu { get; set; }

        /// <summary>
        /// Returns null rather than an empty collection, so callers must check before enumerating.
        /// </summary>
        ICollection<ViewType> IViewCaptionModel.ViewTypes
        {
            get { return null; }
        }

        /// <summary>
        /// The empty accessors discard every handler, so ViewChangeRequest is never raised from
        /// here.
        /// </summary>
        event EventHandler<ViewType> IViewCaptionModel.ViewChangeRequest
        {
            add {}
            remove {}
        }

        void IViewCaptionModel.ChangeViewToAltZoomCommand()
        {
        }

        void IViewCaptionModel.ChangeViewToLiveCommand()
        {
        }

        void IViewCaptionModel.ChangeViewToReviewCommand()
        {
        }

        void IViewCaptionModel.ChangeViewToZoomCommand()
        {
        }
    }
}
