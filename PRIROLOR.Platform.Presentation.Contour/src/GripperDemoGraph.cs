/*
 * Sets up a demo control that, once loaded, fills up to three graphs from its template with
 * gripper series, keeps the ramp grippers within limits as they move, and computes curve points
 * for series that name it as their provider. The Loaded handler runs once, looks up
 * compositeGraph0, compositeGraph1 and compositeGraph2 by name, adds series to each one's
 * MainGraph and hooks the same GripperPositionChanged handler to every graph it finds. That
 * handler and GetFunction find series again by their name strings, so the names given at creation
 * must match the ones looked up later. The ramp fields give the second graph its starting layout
 * and the bounds its handler clamps to.
 */
namespace PRIROLOR.Platform.Presentation.Contour
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Documents;
    using System.Windows.Media;

    /// <summary>
    /// Serves as IGripperSerieFunctionProvider by passing itself to the series serie3, serie4 and
    /// rampCurve, whose points GetFunction builds by series name.
    /// </summary>
    public class GripperDemoGraph : Control, IGripperSerieFunctionProvider
    {
        static GripperDemoGraph()
        {
            // Makes the control use a default style keyed to its own type, which is where the
            // template searched in the Loaded handler comes from unless one is set directly.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(GripperDemoGraph), new FrameworkPropertyMetadata(typeof(GripperDemoGraph)));
        }

        public GripperDemoGraph()
        {
            // Series are built on Loaded rather than here because the named graph parts exist only
            // once the template has been applied.
            this.Loaded += new RoutedEventHandler(GripperDisplay_Loaded);
        }

        private void GripperDisplay_Loaded(object sender, RoutedEventArgs e)
        {
            // Unhooks itself first, since Loaded can fire again when the control rejoins the
            // visual tree and every series would otherwise be added a second time.
            this.Loaded -= new RoutedEventHandler(GripperDisplay_Loaded);
            // With no template there are no parts to look up, so no series are created at all.
            if (Template == null)
            {
                return;
            }
            CompositeGraph compositeGraph;
            // Each graph part is optional: a missing name or a part of another type gives null
            // through the as cast, and that graph is skipped.
            compositeGraph = Template.FindName("compositeGraph0", this) as CompositeGraph;
            if (compositeGraph != null)
            {
                HorizontalGraph horizontalGraph;
                horizontalGraph = compositeGraph.MainGraph;
                if (horizontalGraph != null)
                {
                    // serie1 is a curve of six grippers across the full width; all use the factory
                    // defaults except the second, which is a FixedHorizontal gold down triangle.
                    List<IGripper> grippers = new List<IGripper>();
                    grippers.Add(GripperFactory.Create(0.0, 0.3));
                    grippers.Add(GripperFactory.Create(0.2, 0.2, GripperAlignment.FixedHorizontal, GripperShape.DownTriangle, Colors.Gold, 1));
                    grippers.Add(GripperFactory.Create(0.5, 0.6));
                    grippers.Add(GripperFactory.Create(0.7, 0.5));
                    grippers.Add(GripperFactory.Create(0.8, 0.4));
                    grippers.Add(GripperFactory.Create(1.0, 0.3));
                    horizontalGraph.AddGripperSerie(new GripperSerie("serie1", grippers));
                    // The limit series puts three grippers at height 0.9 at the left, middle and
                    // right, each listing the other two as buddies; only the middle one gets an
                    // extended horizontal hit area.
                    IGripper horzGripperLimit0 = GripperFactory.Create(0.0, 0.9, GripperAlignment.FixedHorizontal, GripperShape.DownTriangle, null, 1);
                    IGripper horzGripperLimit1 = GripperFactory.Create(0.5, 0.9, GripperAlignment.FixedHorizontal, GripperShape.DownTriangle, null, 2, GripperHitArea.ExtendHorizontal);
                    IGripper horzGripperLimit2 = GripperFactory.Create(1.0, 0.9, GripperAlignment.FixedHorizontal, GripperShape.DownTriangle, null, 3);
                    horzGripperLimit0.Buddies = new GripperCollection(horzGripperLimit1, horzGripperLimit2);
                    horzGripperLimit1.Buddies = new GripperCollection(horzGripperLimit0, horzGripperLimit2);
                    horzGripperLimit2.Buddies = new GripperCollection(horzGripperLimit0, horzGripperLimit1);
                    GripperSerie horzSerieLimit = new GripperSerie("limit", horzGripperLimit0, horzGripperLimit1, horzGripperLimit2);
                    horizontalGraph.AddGripperSerie(horzSerieLimit);

                    // Two vertical pairs follow, one at x 0.1 spanning heights 0 to 1 and a tiny
                    // one at x 0.05 spanning 0.4 to 0.6, each pair listing one another as buddies.
                    IGripper vertGripper0 = GripperFactory.Create(0.1, 0.0, GripperAlignment.FixedVertical, GripperShape.Square, null, 4);
                    IGripper vertGripper1 = GripperFactory.Create(0.1, 1.0, GripperAlignment.FixedVertical, GripperShape.Square, null, 5, GripperHitArea.ExtendVertical);
                    vertGripper0.Buddies = new GripperCollection(vertGripper1);
                    vertGripper1.Buddies = new GripperCollection(vertGripper0);
                    GripperSerie vertSerie = new GripperSerie("vertical", vertGripper0, vertGripper1);
                    horizontalGraph.AddGripperSerie(vertSerie);

                    IGripper vertGripperTiny0 = GripperFactory.Create(0.05, 0.4, GripperAlignment.FixedVertical, GripperShape.Square, null, 4);
                    IGripper vertGripperTiny1 = GripperFactory.Create(0.05, 0.6, GripperAlignment.FixedVertical, GripperShape.Square, null, 5, GripperHitArea.ExtendVertical);
                    vertGripperTiny0.Buddies = new GripperCollection(vertGripperTiny1);
                    vertGripperTiny1.Buddies = new GripperCollection(vertGripperTiny0);
                    GripperSerie vertSerieTiny = new GripperSerie("tinyVertical", vertGripperTiny0, vertGripperTiny1);
                    horizontalGraph.AddGripperSerie(vertSerieTiny);

                    // The fill takes the two vertical series it spans as arguments, so both are
                    // created before it.
                    FillGripperSerie fillSerie = new FillGripperSerie("fill", vertSerie, vertSerieTiny);
                    horizontalGraph.AddGripperSerie(fillSerie);

                    // None of this graph's series carry the names the handler looks for, so for
                    // moves here it stops at the rampupStart lookup.
                    horizontalGraph.GripperPositionChanged += new Graph.GripperPositionChangedEventHandler(horizontalGraph_GripperPositionChanged);
                }
            }

            compositeGraph = Template.FindName("compositeGraph1", this) as CompositeGraph;
            if (compositeGraph != null)
            {
                HorizontalGraph horizontalGraph;
                horizontalGraph = compositeGraph.MainGraph;
                if (horizontalGraph != null)
                {
                    // rampupStart sits at x = 0.1 + 0.1 = 0.2 with Fixed alignment, and both its
                    // grippers and the series itself are hidden; it marks where the curve leaves
                    // the pre level.
                    IGripper rampupZeroStart = GripperFactory.Create(rampZeroLength + rampInitLength, 0.0, GripperAlignment.Fixed, GripperShape.Square, null, 11);
                    IGripper rampupZeroEnd = GripperFactory.Create(rampZeroLength + rampInitLength, 1.0, GripperAlignment.Fixed, GripperShape.Square, null, 12, GripperHitArea.ExtendVertical);
                    rampupZeroStart.Buddies = new GripperCollection(rampupZeroEnd);
                    rampupZeroEnd.Buddies = new GripperCollection(rampupZeroStart);
                    rampupZeroStart.IsVisible = false;
                    rampupZeroEnd.IsVisible = false;
                    GripperSerie rampupZeroSerie = new GripperSerie("rampupStart", rampupZeroStart, rampupZeroEnd);
                    rampupZeroSerie.Opasity = 1.0;
                    rampupZeroSerie.IsVisible = false;
                    horizontalGraph.AddGripperSerie(rampupZeroSerie);

                    // rampupStop sits at x = 0.2 + 0.2 = 0.4, stays visible and uses FixedVertical
                    // alignment; the handler keeps it between rampupStart and rampdownStart.
                    IGripper rampupFullGripper = GripperFactory.Create(rampZeroLength + rampInitLength + rampWidth, 0.0, GripperAlignment.FixedVertical, GripperShape.Square, null, 13);
                    IGripper rampupFullGripper1 = GripperFactory.Create(rampZeroLength + rampInitLength + rampWidth, 1.0, GripperAlignment.FixedVertical, GripperShape.Square, null, 14, GripperHitArea.ExtendVertical);
                    rampupFullGripper.Buddies = new GripperCollection(rampupFullGripper1);
                    rampupFullGripper1.Buddies = new GripperCollection(rampupFullGripper);
                    GripperSerie rampupFullSerie = new GripperSerie("rampupStop", rampupFullGripper, rampupFullGripper1);
                    rampupFullSerie.Opasity = 1;
                    horizontalGraph.AddGripperSerie(rampupFullSerie);

                    // Fills the band between rampupStart (0.2) and rampupStop (0.4); both series
                    // are created before it since it takes them as arguments.
                    horizontalGraph.AddGripperSerie(new FillGripperSerie("rampupFill", rampupZeroSerie, rampupFullSerie));

                    // This hidden pair is the series named rampdownStop, at x = 1.0 - 0.1 = 0.9;
                    // the handler and GetFunction find it by that name as the right end of the
                    // ramp-down.
                    IGripper rampdownZeroFinish = GripperFactory.Create(1.0 - rampInitLength, 0.0, GripperAlignment.Fixed, GripperShape.Square, null, 11);
                    IGripper rampdownZeroFinish1 = GripperFactory.Create(1.0 - rampInitLength, 1.0, GripperAlignment.Fixed, GripperShape.Square, null, 12, GripperHitArea.ExtendVertical);
                    rampdownZeroFinish.Buddies = new GripperCollection(rampdownZeroFinish1);
                    rampdownZeroFinish1.Buddies = new GripperCollection(rampdownZeroFinish);
                    rampdownZeroFinish.IsVisible = false;
                    rampdownZeroFinish1.IsVisible = false;
                    GripperSerie rampdownZeroSerie = new GripperSerie("rampdownStop", rampdownZeroFinish, rampdownZeroFinish1);
                    rampdownZeroSerie.Opasity = 1;
                    rampdownZeroSerie.IsVisible = false;
                    horizontalGraph.AddGripperSerie(rampdownZeroSerie);

                    // This visible pair is the series named rampdownStart, at x = 1.0 - (0.1 +
                    // 0.2) = 0.7, where the curve starts to fall back to the level.
                    IGripper rampdownFullFinish = GripperFactory.Create(1.0 - (rampInitLength + rampWidth), 0.0, GripperAlignment.FixedVertical, GripperShape.Square, null, 13);
                    IGripper rampdownFullFinish1 = GripperFactory.Create(1.0 - (rampInitLength + rampWidth), 1.0, GripperAlignment.FixedVertical, GripperShape.Square, null, 14, GripperHitArea.ExtendVertical);
                    rampdownFullFinish.Buddies = new GripperCollection(rampdownFullFinish1);
                    rampdownFullFinish1.Buddies = new GripperCollection(rampdownFullFinish);
                    GripperSerie rampdownFullSerie = new GripperSerie("rampdownStart", rampdownFullFinish, rampdownFullFinish1);
                    horizontalGraph.AddGripperSerie(rampdownFullSerie);

                    // Fills the band from rampdownStart (0.7) to rampdownStop (0.9).
                    horizontalGraph.AddGripperSerie(new FillGripperSerie("rampdownFill", rampdownFullSerie, rampdownZeroSerie));
                    // rampCurve is given null for its first two arguments and this control as
                    // provider; GetFunction answers for it by name with a polyline built from the
                    // other ramp series.
                    horizontalGraph.AddGripperSerie(new GripperSerie("rampCurve", null, null, this));

                    // rampLevel runs from rampupStart's x (0.2) to rampdownStop's x (0.9) at the
                    // pre level 0.1; the handler keeps its height between 0.1 and 0.9 and moves
                    // its left end along with rampupStart.
                    IGripper rampGripper = GripperFactory.Create(rampZeroLength + rampInitLength, rampPreLevel, GripperAlignment.FixedHorizontal, GripperShape.Square, null, 15);
                    IGripper rampGripper1 = GripperFactory.Create(1.0 - rampInitLength, rampPreLevel, GripperAlignment.FixedHorizontal, GripperShape.Square, null, 16, GripperHitArea.ExtendHorizontal);
                    rampGripper.Buddies = new GripperCollection(rampGripper1);
                    rampGripper1.Buddies = new GripperCollection(rampGripper);
                    GripperSerie rampSerie = new GripperSerie("rampLevel", rampGripper, rampGripper1);
                    rampSerie.Opasity = 0.7;
                    horizontalGraph.AddGripperSerie(rampSerie);

                    // Hooks the handler that clamps the ramp series after each move in this graph.
                    horizontalGraph.GripperPositionChanged += new Graph.GripperPositionChangedEventHandler(horizontalGraph_GripperPositionChanged);
                }
            }
            compositeGraph = Template.FindName("compositeGraph2", this) as CompositeGraph;
            if (compositeGraph != null) 
            {
                HorizontalGraph horizontalGraph;
                horizontalGraph = compositeGraph.MainGraph;
                if (horizontalGraph != null)
                {
                    // serie3 and serie4 are given this control as provider; GetFunction draws each
                    // as a sine arch whose peak height is its middle gripper's Y, 0.3 for serie3
                    // and 0 for serie4.
                    IGripper serie3Gripper0 = GripperFactory.Create(0.0, 0.2, GripperAlignment.FixedHorizontal, GripperShape.Square, null, 1);
                    IGripper serie3Gripper1 = GripperFactory.Create(0.5, 0.3, GripperAlignment.FixedHorizontal, GripperShape.Square, Colors.Aqua, 2);
                    IGripper serie3Gripper2 = GripperFactory.Create(1.0, 0.35, GripperAlignment.FixedHorizontal, GripperShape.Square, null, 3);
                    GripperSerie serie3 = new GripperSerie("serie3", serie3Gripper0, serie3Gripper1, serie3Gripper2, this);
                    horizontalGraph.AddGripperSerie(serie3);

                    IGripper serie4Gripper0 = GripperFactory.Create(0.0, 0.0, GripperAlignment.FixedHorizontal, GripperShape.Square, null, 4);
                    IGripper serie4Gripper1 = GripperFactory.Create(0.5, 0.0, GripperAlignment.FixedHorizontal, GripperShape.Square, null, 5);
                    IGripper serie4Gripper2 = GripperFactory.Create(1.0, 0.0, GripperAlignment.FixedHorizontal, GripperShape.Square, null, 6);
                    GripperSerie serie4 = new GripperSerie("serie4", serie4Gripper0, serie4Gripper1, serie4Gripper2, this);
                    horizontalGraph.AddGripperSerie(serie4);

                    // Fills between serie3 and serie4, so both are created before it.
                    FillGripperSerie fill34 = new FillGripperSerie("fill", serie3, serie4);
                    horizontalGraph.AddGripperSerie(fill34);

                    // lower and upper are bands at heights 0.3 and 0.6, each gripper listing the
                    // other two in its band as buddies; GetFunction returns null for both names.
                    IGripper lowerGripper0 = GripperFactory.Create(0.0, 0.3, GripperAlignment.FixedHorizontal, GripperShape.DownTriangle, null, 1, GripperHitArea.ExtendHorizontal);
                    IGripper lowerGripper1 = GripperFactory.Create(0.5, 0.3, GripperAlignment.FixedHorizontal, GripperShape.DownTriangle, null, 2);
                    IGripper lowerGripper2 = GripperFactory.Create(1.0, 0.3, GripperAlignment.FixedHorizontal, GripperShape.DownTriangle, null, 3);
                    lowerGripper0.HitArea = GripperHitArea.ExtendHorizontal;
                    lowerGripper0.Buddies = new GripperCollection(lowerGripper1, lowerGripper2);
                    lowerGripper1.Buddies = new GripperCollection(lowerGripper0, lowerGripper2);
                    lowerGripper2.Buddies = new GripperCollection(lowerGripper0, lowerGripper1);
                    GripperSerie lowerSerie = new GripperSerie("lower", lowerGripper0, lowerGripper1, lowerGripper2);
                    horizontalGraph.AddGripperSerie(lowerSerie);

                    IGripper upperGripper0 = GripperFactory.Create(0.0, 0.6, GripperAlignment.FixedHorizontal, GripperShape.Square, null, 4, GripperHitArea.ExtendHorizontal);
                    IGripper upperGripper1 = GripperFactory.Create(0.5, 0.6, GripperAlignment.FixedHorizontal, GripperShape.Square, null, 5);
                    IGripper upperGripper2 = GripperFactory.Create(1.0, 0.6, GripperAlignment.FixedHorizontal, GripperShape.Square, null, 6);
                    upperGripper0.Buddies = new GripperCollection(upperGripper1, upperGripper2);
                    upperGripper1.Buddies = new GripperCollection(upperGripper0, upperGripper2);
                    upperGripper2.Buddies = new GripperCollection(upperGripper0, upperGripper1);
                    GripperSerie upperSerie = new GripperSerie("upper", upperGripper0, upperGripper1, upperGripper2);
                    horizontalGraph.AddGripperSerie(upperSerie);
                    horizontalGraph.AddGripperSerie(new FillGripperSerie("fill", lowerSerie, upperSerie));

                    // leftFill is the series the handler watches in this graph: moving any of its
                    // grippers rebuilds rightFill's rectangle.
                    GripperSerie leftFillSerie = new LeftFillRectGripperSerie("leftFill", new LogicalRect(0.25, 0.75, 0.2, 0.1), 0.2);
                    leftFillSerie.Opasity = 1;
                    leftFillSerie.Color = Colors.Yellow;
                    leftFillSerie.DoubleCurveThickness = true;
                    horizontalGraph.AddGripperSerie(leftFillSerie);

                    // rightFill must keep this name and stay a FillRectGripperSerie, because the
                    // handler finds it by name and casts it to that type.
                    GripperSerie rightFillSerie = new RightFillRectGripperSerie("rightFill", new LogicalRect(0.75, 0.75, 0.2, 0.1), 0.2);
                    rightFillSerie.Opasity = 0.4;
                    rightFillSerie.DoubleCurveThickness = true;
                    horizontalGraph.AddGripperSerie(rightFillSerie);

                    horizontalGraph.AddGripperSerie(new VerticalGripperSerie("test", 0.5, 0.05, 0.1));

                    // Hooks the handler, which here reaches only the leftFill branch before the
                    // ramp lookups end it.
                    horizontalGraph.GripperPositionChanged += new Graph.GripperPositionChangedEventHandler(horizontalGraph_GripperPositionChanged);
                }
            }
        }

        /// <summary>
        /// Adds nothing to the base behaviour; the series are built in the Loaded handler, after
        /// the template has been applied.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
        }

        /// <summary>
        /// Runs on every gripper move in any graph hooked up above. The leftFill step applies to
        /// whichever graph holds that series; the ramp steps need all five ramp series and return
        /// early otherwise, so only the second graph reaches them. Each ramp branch handles one
        /// series and returns, so one move corrects at most one series.
        /// </summary>
        private void horizontalGraph_GripperPositionChanged(object sender, GripperPositionChangedEventArgs e)
        {
            HorizontalGraph horizontalGraph = sender as HorizontalGraph;
            if (horizontalGraph == null)
            {
                return;
            }
            GripperSerie rampSerie = horizontalGraph.FindGripperSerie("leftFill");
            if (rampSerie != null)
            {
                // When a leftFill gripper moves, rightFill's rectangle is rebuilt with its current
                // Left, Width and Height and the moved gripper's X as its second argument.
                if (rampSerie.Contains(e.Gripper))
                {
                    FillRectGripperSerie rightFill = horizontalGraph.FindGripperSerie("rightFill") as FillRectGripperSerie;
                    if (rightFill != null)
                    {
                        rightFill.FillRect = new LogicalRect(rightFill.FillRect.Left, e.Gripper.Position.X, rightFill.FillRect.Width, rightFill.FillRect.Height);
                    }
                }
            }

            // In graphs without ramp series these lookups fail and the handler ends here.
            GripperSerie rampupZeroSerie = horizontalGraph.FindGripperSerie("rampupStart");
            if (rampupZeroSerie == null)
            {
                return;
            }
            GripperSerie rampupFullSerie = horizontalGraph.FindGripperSerie("rampupStop");
            if (rampupFullSerie == null)
            {
                return;
            }
            GripperSerie rampSerie1 = horizontalGraph.FindGripperSerie("rampLevel");
            if (rampSerie1 == null)
            {
                return;
            }
            GripperSerie rampdownZeroSerie = horizontalGraph.FindGripperSerie("rampdownStart");
            if (rampdownZeroSerie == null)
            {
                return;
            }
            GripperSerie rampdownFullSerie = horizontalGraph.FindGripperSerie("rampdownStop");
            if (rampdownFullSerie == null)
            {
                return;
            }
            // rampupStart is held between rampZeroLength and rampupStop's X, moving both of its
            // grippers so the pair stays vertical; with defaults a drag to 0.05 puts both at 0.1,
            // and a drag to 0.5 puts both at 0.4.
            if (rampupZeroSerie.Contains(e.Gripper))
            {
                if (e.Gripper.Position.X > rampupFullSerie[0].Position.X)
                {
                    horizontalGraph.SetGripperPosition(rampupZeroSerie[0], new Point(rampupFullSerie[0].Position.X, rampupZeroSerie[0].Position.Y), false);
                    horizontalGraph.SetGripperPosition(rampupZeroSerie[1], new Point(rampupFullSerie[0].Position.X, rampupZeroSerie[1].Position.Y), false);
                }
                if (e.Gripper.Position.X < rampZeroLength)
                {
                    horizontalGraph.SetGripperPosition(rampupZeroSerie[0], new Point(rampZeroLength, rampupZeroSerie[0].Position.Y), false);
                    horizontalGraph.SetGripperPosition(rampupZeroSerie[1], new Point(rampZeroLength, rampupZeroSerie[1].Position.Y), false);
                }
                // rampLevel's first gripper then takes rampupStart's X; its alignment is made
                // Floating only for this one move and set back to FixedHorizontal right after.
                rampSerie1[0].Alignment = GripperAlignment.Floating;
                horizontalGraph.SetGripperPosition(rampSerie1[0], new Point(rampupZeroSerie[0].Position.X, rampSerie1[0].Position.Y), false);
                rampSerie1[0].Alignment = GripperAlignment.FixedHorizontal;
                return;
            }
            // rampupStop is matched through OwnerSerie and held between rampupStart's X and
            // rampdownStart's X; with defaults a drag to 0.8 brings both grippers back to 0.7.
            if (e.Gripper.OwnerSerie == rampupFullSerie)
            {
                if (e.Gripper.Position.X < rampupZeroSerie[0].Position.X)
                {
                    horizontalGraph.SetGripperPosition(rampupFullSerie[0], new Point(rampupZeroSerie[0].Position.X, rampupFullSerie[0].Position.Y), false);
                    horizontalGraph.SetGripperPosition(rampupFullSerie[1], new Point(rampupZeroSerie[0].Position.X, rampupFullSerie[1].Position.Y), false);
                }
                if (e.Gripper.Position.X > rampdownZeroSerie[0].Position.X)
                {
                    horizontalGraph.SetGripperPosition(rampupFullSerie[0], new Point(rampdownZeroSerie[0].Position.X, rampupFullSerie[0].Position.Y), false);
                    horizontalGraph.SetGripperPosition(rampupFullSerie[1], new Point(rampdownZeroSerie[0].Position.X, rampupFullSerie[1].Position.Y), false);
                }
                return;
            }
            // A move of either rampLevel gripper past a bound puts both at that bound: a drag to
            // 0.95 sets both to 0.9, a drag to 0.05 sets both to 0.1. Inside the range nothing is
            // corrected here.
            if (rampSerie1.Contains(e.Gripper))
            {
                if (e.Gripper.Position.Y > rampPostLevel)
                {
                    horizontalGraph.SetGripperPosition(rampSerie1[0], new Point(rampSerie1[0].Position.X, rampPostLevel), false);
                    horizontalGraph.SetGripperPosition(rampSerie1[1], new Point(rampSerie1[1].Position.X, rampPostLevel), false);
                }
                if (e.Gripper.Position.Y < rampPreLevel)
                {
                    horizontalGraph.SetGripperPosition(rampSerie1[0], new Point(rampSerie1[0].Position.X, rampPreLevel), false);
                    horizontalGraph.SetGripperPosition(rampSerie1[1], new Point(rampSerie1[1].Position.X, rampPreLevel), false);
                }
                return;
            }
            // rampdownStart is held between rampupStop's X and rampdownStop's X, both grippers
            // moved together; a move of rampdownStop reaches none of these branches.
            if (rampdownZeroSerie.Contains(e.Gripper))
            {
                if (e.Gripper.Position.X > rampdownFullSerie[0].Position.X)
                {
                    horizontalGraph.SetGripperPosition(rampdownZeroSerie[0], new Point(rampdownFullSerie[0].Position.X, rampdownZeroSerie[0].Position.Y), false);
                    horizontalGraph.SetGripperPosition(rampdownZeroSerie[1], new Point(rampdownFullSerie[0].Position.X, rampdownZeroSerie[1].Position.Y), false);
                }
                if (e.Gripper.Position.X < rampupFullSerie[0].Position.X)
                {
                    horizontalGraph.SetGripperPosition(rampdownZeroSerie[0], new Point(rampupFullSerie[0].Position.X, rampdownZeroSerie[0].Position.Y), false);
                    horizontalGraph.SetGripperPosition(rampdownZeroSerie[1], new Point(rampupFullSerie[0].Position.X, rampdownZeroSerie[1].Position.Y), false);
                }
                return;
            }
        }

        /// <summary>
        /// Returns points only for the names serie3, serie4 and rampCurve; every other name,
        /// including any unknown one, gets null.
        /// </summary>
        public IList<Point> GetFunction(GripperSerie serie, PixelSize size, Graph graph)
        {
            if (serie.Name == "upper" || serie.Name == "lower")
            {
                return null;
            }
            if (serie.Name == "serie3" || serie.Name == "serie4")
            {
                List<Point> functionPoints;
                functionPoints = new List<Point>();
                // Samples the arch once per pixel of width. For a width of 5 the step is 0.2, the
                // X values are 0, 0.2, 0.4, 0.6 and 0.8, and sin(pi*i/4) gives 0, 0.707, 1, 0.707,
                // 0; so the last X is (width - 1) / width rather than 1.
                double logicalStep = 1.0 / (float)size.Width;
                double logicalPos = 0.0;
                for (int i = 0; i < size.Width; ++i)
                {
                    double y;
                    // serie[1] is the middle gripper, so moving it scales the whole arch; a width
                    // of zero or less runs no loop and returns an empty list.
                    y = serie[1].Position.Y * Math.Sin(Math.PI * i / (size.Width - 1));
                    // Samples 100 to 103 keep their Y but get a NaN X; with a width of 100 or less
                    // the loop never reaches them.
                    if (i >= 100 && i <= 103)
                    {
                        functionPoints.Add(new Point(double.NaN, y));
                    }
                    else
                    {
                        functionPoints.Add(new Point(logicalPos, y));
                    }
                    logicalPos += logicalStep;
                }
                return functionPoints;
            }
            if (serie.Name == "rampCurve")
            {
                // Without a graph, or with any of the five ramp series missing, no curve is
                // returned.
                if (graph == null)
                {
                    return null;
                }
                GripperSerie rampupZeroSerie = graph.FindGripperSerie("rampupStart");
                if (rampupZeroSerie == null)
                {
                    return null;
                }
                GripperSerie rampupFullSerie = graph.FindGripperSerie("rampupStop");
                if (rampupFullSerie == null)
                {
                    return null;
                }
                GripperSerie rampdownZeroSerie = graph.FindGripperSerie("rampdownStart");
                if (rampdownZeroSerie == null)
                {
                    return null;
                }
                GripperSerie rampdownFullSerie = graph.FindGripperSerie("rampdownStop");
                if (rampdownFullSerie == null)
                {
                    return null;
                }
                GripperSerie rampSerie = graph.FindGripperSerie("rampLevel");
                if (rampSerie == null)
                {
                    return null;
                }

                List<Point> functionPoints;
                functionPoints = new List<Point>();
                // The level height comes from rampLevel's first gripper, which the handler keeps
                // equal to the second; the top of the ramp is a fixed 0.9.
                double ly = rampSerie[0].Position.Y;
                double my = 0.9;

                // With the starting layout the eight points are (0,0), (0.1,0), (0.1,0.1),
                // (0.2,0.1), (0.4,0.9), (0.7,0.9), (0.9,0.1) and (1,0.1): flat at zero, a step to
                // the level, a rise, a plateau, a fall and a flat run to the right edge.
                functionPoints.Add(new Point(0.0, 0.0));
                functionPoints.Add(new Point(rampZeroLength, 0.0));
                functionPoints.Add(new Point(rampZeroLength, ly));
                functionPoints.Add(new Point(rampupZeroSerie[0].Position.X, ly));
                functionPoints.Add(new Point(rampupFullSerie[0].Position.X, my));
                functionPoints.Add(new Point(rampdownZeroSerie[0].Position.X, my));
                functionPoints.Add(new Point(rampdownFullSerie[0].Position.X, ly));
                functionPoints.Add(new Point(1.0, ly));
                // The colour is set again on every call, so the curve stays white whatever colour
                // the series had.
                serie.Color = Colors.White;
                return functionPoints;
            }
            return null;
        }

        /// <summary>
        /// Ramp layout in logical units: rampZeroLength is the flat zero run at the left of the
        /// curve, rampInitLength the gap from there to rampupStart and from rampdownStop to the
        /// right edge, rampWidth the length of each slope. rampPreLevel and rampPostLevel are
        /// rampLevel's starting height and its clamp bounds; no code here assigns any of them after
        /// initialisation.
        /// </summary>
        private double rampZeroLength = 0.1;
        private double rampInitLength = 0.1;
        private double rampWidth = 0.2;
        private double rampPreLevel = 0.1;
        private double rampPostLevel = 0.9;
    }
}
