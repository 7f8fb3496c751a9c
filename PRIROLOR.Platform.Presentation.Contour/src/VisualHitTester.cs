/*
 * Collects the visible visuals under a point with a WPF point hit test, optionally keeping only
 * those whose exact runtime type is in the filter. Test clears and refills one shared list that
 * FirstHit and AllHits expose, so both change on each later Test call.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Collections.Generic;
using System.Linq;

namespace PRIROLOR.Platform.Presentation.Contour
{
    public class VisualHitTester
    {
        private readonly Type[] filter;

        public VisualHitTester()
        {

        }

        public VisualHitTester(params Type[] filter)
            : this()
        {
            this.filter = filter;
        }

        private readonly LinkedList<DependencyObject> hitTestResult = new LinkedList<DependencyObject>();
        private HitTestResultBehavior MyHitTestResultCallback(HitTestResult result)
        {
            // Only UIElements have Visibility; a Hidden or Collapsed element is skipped, but the
            // test goes on to the visuals beneath it.
            if (result.VisualHit is UIElement)
                if (((UIElement)result.VisualHit).Visibility != Visibility.Visible)
                    // Skip invisible elements
                    return HitTestResultBehavior.Continue;

            if (filter != null)
            {
                // Types must match exactly, so subclasses of a listed type are not kept, and a
                // type listed twice adds the same hit twice.
                foreach (Type type in filter)
                    if (result.VisualHit.GetType() == type)
                        hitTestResult.AddLast(result.VisualHit);
            }
            else
            {
                hitTestResult.AddLast(result.VisualHit);
            }

            return HitTestResultBehavior.Continue;
        }

        public IEnumerable<DependencyObject> Test(Visual visual, Point p)
        {
            // A null visual returns a fresh empty list and leaves the earlier results in place.
            if (visual == null)
                return new List<DependencyObject>();
            hitTestResult.Clear();
            VisualTreeHelper.HitTest(visual, null,
                                              new HitTestResultCallback(MyHitTestResultCallback),
                                              new PointHitTestParameters(p));
            return hitTestResult;
        }

        public DependencyObject FirstHit
        {
            get
            {
                return hitTestResult.FirstOrDefault();
            }
        }

        public IEnumerable<DependencyObject> AllHits
        {
            get
            {
                return hitTestResult;
            }
        }
    }
}
