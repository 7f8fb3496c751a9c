/*
 * Draws a selection rectangle over a UI element in its adorner layer, with an optional yellow
 * guide rectangle and a translucent fill. Callers use the static methods, since the constructor is
 * private. EnsureRubberbandAdornerExist either creates the adorner and adds it to the layer, or
 * moves the one already found. RemoveRubberbandAdorner takes it off again and hands back its last
 * rectangle. Updates go through the Rect and GuideRect setters, which redraw only on change.
 */
using PRIROLOR.Platform.Presentation.Contour;

using System;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace PRIROLOR.Platform.Presentation.Contour
{
  public class RubberbandAdorner : Adorner
  {
    private Rect rect = Rect.Empty;
    private Rect guideRect = Rect.Empty;
    private readonly Brush fill;
    private readonly Brush border;

    private readonly double opasity = .3;

    private RubberbandAdorner(UIElement adornedElement, Rect rect, Rect guideRect, Brush fill, Brush border) :
      base(adornedElement)
    {
      this.rect = rect;
      this.guideRect = guideRect;
      this.fill = fill;
      this.border = border;
    }

    public Rect Rect
    {
      get { return this.rect; }
      private set
      {
        // Equal values return early, so repeated updates with the same rectangle cause no extra
        // render pass.
        if (this.rect.Equals(value))
          return;

        this.rect = value;
        InvalidateVisual();
      }
    }

    public Rect GuideRect
    {
      get { return this.guideRect; }
      private set
      {
        if (this.guideRect.Equals(value))
          return;

        this.guideRect = value;
        InvalidateVisual();
      }
    }

    public double Opasity
    {
      get { return this.opasity; }
    }

    protected override void OnRender(DrawingContext drawingContext)
    {
      // An empty selection draws nothing at all, not even a non-empty guide rectangle.
      if (rect.IsEmpty)
        return;

      if (!guideRect.IsEmpty)
        drawingContext.DrawRectangle(null, new Pen(Brushes.Yellow, 1), guideRect);

      // The border is drawn at full opacity before the opacity push, and the Pop restores it so
      // nothing drawn afterwards is faded. With opasity .3 the fill shows at 30 percent.
      drawingContext.DrawRectangle(null, new Pen(border, 1), rect);
      drawingContext.PushOpacity(this.opasity);
      drawingContext.DrawRectangle(fill, null, rect);
      drawingContext.Pop();
    }

    public static bool AdornerExist(UIElement element)
    {
      var existed = AdornerHelper.GetAdorner<RubberbandAdorner>(element);
      if(existed != null && existed.Any())
        return true;

      return false;
    }

    public static void EnsureRubberbandAdornerExist(UIElement element, Rect rect, Brush fill, Brush border)
    {
      bool created;
      EnsureRubberbandAdornerExist(element, rect, fill, border, out created);
    }

    public static void EnsureRubberbandAdornerExist(UIElement element, Rect rect, Brush fill, Brush border, out bool created)
    {
      EnsureRubberbandAdornerExist(element, rect, Rect.Empty, fill,border, out created);
    }

    public static void EnsureRubberbandAdornerExist(UIElement element, Rect rect, Rect guideRect, Brush fill, Brush border, out bool created)
    {
      created = false;
      if(element == null)
        return;

      var existed = AdornerHelper.GetAdorner<RubberbandAdorner>(element);
      if(existed != null && existed.Any())
      {
        // Only the first adorner found is updated, and the fill and border passed in are ignored
        // here, so an existing adorner keeps its original brushes.
        existed[0].Rect = rect;
        existed[0].GuideRect = guideRect;
        return;
      }

      var adorner = new RubberbandAdorner(element, rect, guideRect, fill, border);
      var layer = AdornerLayer.GetAdornerLayer(element);
      // Without an adorner layer the new adorner is dropped and created stays false.
      if(layer != null)
      {
        layer.Add(adorner);
        created = true;
      }
    }

    public static bool RemoveRubberbandAdorner(UIElement element)
    {
      Rect rect;
      return RemoveRubberbandAdorner(element, out rect);
    }

    public static bool RemoveRubberbandAdorner(UIElement element, out Rect rect)
    {
      rect = Rect.Empty;
      if(element == null)
        return false;

      var list = AdornerHelper.GetAdorner<RubberbandAdorner>(element);
      if(list == null)
        return false;

      if(!list.Any())
        return false;

      var layer = AdornerLayer.GetAdornerLayer(element);
      if(layer == null)
        return false;

      var first = list.FirstOrDefault();
      if(first != null)
        rect = first.Rect;

      // Every matching adorner is removed, but only the first one's rectangle is returned.
      foreach(var adorner in list)
        layer.Remove(adorner);

      return first != null;
    }
  }
}
