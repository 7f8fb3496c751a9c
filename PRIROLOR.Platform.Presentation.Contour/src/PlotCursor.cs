/*
 * Adapts the explicit IPlotCursor, IPlotCursorEx and IReadoutProvider<IPlotData> members to
 * protected virtual hooks, so a derived cursor only overrides the On* methods it needs. Render,
 * move and readout calls arrive through the interfaces and are forwarded with their arguments
 * unchanged. The default hooks draw nothing, report no movement and add no readout. The two
 * visibility flags are the shared state: the interface setters change them and tell the owning
 * container, while derived classes read them through the protected properties.
 */
using System.Windows.Media.Imaging;
using System.Windows.Media;

namespace PRIROLOR.Platform.Presentation.Contour
{
   /// <summary>
   /// Base class for <see cref="IPlotCursor"/> implementations.
   /// </summary>
   public abstract class PlotCursor : CursorBase, IPlotCursorEx, IReadoutProvider<IPlotData>
   {
      /// <summary>
      /// Backing flag for adorner visibility. It starts false, so a new cursor shows no adorner
      /// until SetIsAdornerVisible turns it on.
      /// </summary>
      protected bool
         isAdornerVisible;
      /// <summary>
      /// Body visibility starts true, unlike the adorner flag.
      /// </summary>
      protected bool
         isVisible = true;


      /// <summary>
      /// Concstructs a plot cursor object.
      /// </summary>
      /// <param name="name">
      /// Name of cursor to define.
      /// </param>
      public PlotCursor(string name)
         : base(name)
      {
      }


      #region IPlotCursor implementations

      void IPlotCursor.Render(WriteableBitmap source, IColorTable colorTable, IPlotData plotData, VerticalAxisDir verticalAxisDir, IAxisMapping axisMapping, Visual visual)
      {
         OnRender(source, colorTable, plotData, verticalAxisDir, axisMapping, visual);
      }

      bool IPlotCursor.Move(CursorMoveDirection direction, int step, IPlotData plotData, PixelSize pixelSize, ICursorContainer owner, bool notifyChange)
      {
         return OnMove(direction, step, plotData, pixelSize, owner, notifyChange);
      }

      /// <summary>
      /// Returns the stored flag directly and bypasses GetIsAdornerVisible, so derived code sees
      /// the raw state even when an override hides the adorner from interface callers.
      /// </summary>
      protected bool IsAdornerVisible
      {
         get { return isAdornerVisible; }
      }

      bool IPlotCursor.IsAdornerVisible
      {
         // Read through the virtual GetIsAdornerVisible, so an override can hide the adorner.
         get { return GetIsAdornerVisible(); }
      }

      /// <summary>
      /// Returns false and sends nothing when the flag already has the requested value. Otherwise
      /// it stores the value and reports the change, passing notifyChange through, but only if the
      /// owner implements ICursorContainerInternal. With a null owner or a plain ICursorContainer,
      /// the flag changes silently.
      /// </summary>
      bool IPlotCursor.SetIsAdornerVisible(bool visible, ICursorContainer owner, bool notifyChange)
      {
         if (isAdornerVisible == visible)
            return false;

         isAdornerVisible = visible;

         if (owner is ICursorContainerInternal c)
            c.OnCursorIsAdornerVisibleChanged(this, notifyChange);

         return true;
      }

      protected bool IsVisible
      {
         get { return isVisible; }
      }

      bool IPlotCursor.IsVisible
      {
         get { return isVisible; }
      }

      /// <summary>
      /// Follows the same pattern as SetIsAdornerVisible. It returns true only on an actual change,
      /// and the container hears of it only through ICursorContainerInternal.
      /// </summary>
      bool IPlotCursor.SetIsVisible(bool visible, ICursorContainer owner, bool notifyChange)
      {
         if (isVisible == visible)
            return false;
         isVisible = visible;

         if (owner is ICursorContainerInternal c)
            c.OnCursorIsVisibleChanged(this, notifyChange);

         return true;
      }


      #endregion


      #region IPlotCursorEx implementations

      bool IPlotCursorEx.Move(CursorMoveDirection direction, int step, IPlotData plotData, IPlotData originalData, PixelSize pixelSize, ICursorContainer owner, bool notifyChange)
      {
         return OnMoveEx(direction, step, plotData, originalData, pixelSize, owner, notifyChange);
      }


      #endregion


      #region IReadoutProvider<IPlotData> implementations

      /// <summary>
      /// Reuses the cursor's ICursor name, so the readout provider and the cursor share one name.
      /// </summary>
      string IReadoutProvider<IPlotData>.Name
      {
         get { return ((ICursor)this).Name; }
      }

      void IReadoutProvider<IPlotData>.FormatReadout(IReadoutData readoutData, IReadoutProviderData<IPlotData> extra, bool dataChanged)
      {
         OnFormatReadout(readoutData, extra, dataChanged);
      }

      void IReadoutProvider<IPlotData>.ProviderAdded(IReadoutData readoutData)
      {
         OnProviderAdded(readoutData);
      }

      void IReadoutProvider<IPlotData>.ProviderRemoved(IReadoutData readoutData)
      {
         OnProviderRemoved(readoutData);
      }

      /// <summary>
      /// Always reports an empty filter, and assigned values are discarded.
      /// </summary>
      string IReadoutProvider<IPlotData>.FilterItems
      {
         get { return string.Empty; }
         set { }
      }


      #endregion


      #region IPlotCursor handler methods

      /// <summary>
      /// By default the cursor reports that it did not move. OnMoveEx has its own identical
      /// default, so a subclass that overrides only OnMove still returns false for
      /// IPlotCursorEx.Move calls.
      /// </summary>
      protected virtual bool OnMove(CursorMoveDirection direction, int step, IPlotData plotData, PixelSize pixelSize, ICursorContainer owner, bool notifyChange)
      {
         return false;
      }

      protected virtual bool OnMoveEx(CursorMoveDirection direction, int step, IPlotData plotData, IPlotData originalData, PixelSize pixelSize, ICursorContainer owner, bool notifyChange)
      {
         return false;
      }

      protected virtual void OnRender(WriteableBitmap source, IColorTable colorTable, IPlotData plotData, VerticalAxisDir verticalAxisDir, IAxisMapping axisMapping, Visual visual)
      {
      }

      protected virtual bool GetIsAdornerVisible()
      {
         return isAdornerVisible;
      }


      #endregion


      #region IReadoutProvider<IPlotData> handler methods

      protected virtual void OnFormatReadout(IReadoutData readoutData, IReadoutProviderData<IPlotData> extra, bool dataChanged)
      {
      }

      protected virtual void OnProviderAdded(IReadoutData readoutData)
      {
      }

      protected virtual void OnProviderRemoved(IReadoutData readoutData)
      {
      }


      #endregion
   }
}
