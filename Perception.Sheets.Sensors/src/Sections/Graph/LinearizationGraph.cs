/*
 * Draws a sensor's linearization as a WinForms chart, with the electrical input on the X axis and
 * the technical output on the Y axis. SetLinearizationSettings first resets every range to NaN and
 * then builds two point lists by conversion type. Standard and bridge invert an offset and gain,
 * multi-linear segments take value pairs plus the points where the segment line crosses the
 * technical limits, and polynomials are sampled at 100 points. Electrical values are scaled by the
 * excitation voltage when the Owner asks for it. OnPaint lays out the labels, grid, line and
 * markers from these lists, and marks the curve invalid when it is not strictly monotonic.
 * SensorLinearizationValid then shows a warning icon and raises SensorLinearizationValidtyChanged.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Threading.Tasks;
using System.Windows.Forms;
using Perception.Common.Helpers;
using Perception.MathSupport;
using Perception.Core.Conversion;
using Perception.Sheets.Sensors.Properties;
using Perception.Sheets.Sensors.Sections.Linearization;
using Perception.Sheets.Sensors.Sections.Transducersettings;
using Perception.Win32;
using PerceptionCommon;

namespace Perception.Sheets.Sensors.Sections.Graph
{

/// <summary>
/// m_lstPoints holds the markers drawn as images and m_lstLinePoints the polyline. Both are in
/// scaled electrical units on X and technical units on Y, and both are rebuilt by each
/// SetLinearizationSettings call.
/// </summary>
internal class LinearizationGraph : UserControl
{
  /// <summary>Constant practically added to top of plot area</summary>
  private const int TOPSPACING = 10;
  /// <summary>Constant practically added to right of plot area</summary>
  private const int RIGHTSPACING = 20;
  /// <summary>How wide to make Y unit labels.</summary>
  private const int YANNOUNITWIDTH = 22;
  /// <summary>How tall to make X unit labels.</summary>
  private const int XANNOUNITHEIGHT = 22;
  /// <summary>How many X divisions to have in the graph.</summary>
  private const int XDIVISIONS = 10;
  /// <summary>How many Y divisions to have in the graph.</summary>
  private const int YDIVISIONS = 10;
  /// <summary>
  /// Only tested for null. Without a sensor, SetLinearizationSettings leaves all ranges NaN, so
  /// OnPaint draws nothing.
  /// </summary>
  private ISensor m_itfSensor;
  /// <summary>Relative, entire range of technical range</summary>
  private double m_dTechnicalRangeMax = double.NaN;
  /// <summary>Relative, entire range of technical range</summary>
  private double m_dTechnicalRangeMin = double.NaN;
  /// <summary>Relative, calculated, entire range of electrical range</summary>
  private double m_dElectricalRangeMax = double.NaN;
  /// <summary>Relative, calculated, entire range of electrical range</summary>
  private double m_dElectricalRangeMin = double.NaN;
  /// <summary>Left axis label</summary>
  private string m_strTechnicalUnits = string.Empty;
  /// <summary>Bottom axis label</summary>
  private string m_strElectricalUnits = string.Empty;
  /// <summary>List of (Electrical,Technical) points to be drawn on the bottom &amp; left axis</summary>
  private List<PointD> m_lstPoints = new List<PointD>();
  /// <summary>List of (Electrical,Technical) points to be drawn on the bottom &amp; left axis</summary>
  private List<PointD> m_lstLinePoints = new List<PointD>();
  /// <summary>
  /// When true, multi-linear input pairs become markers only. The line is a fitted polynomial, and
  /// OnPaint does not stretch its ends to the technical limits.
  /// </summary>
  private bool m_bPolynomialTabular;
  /// <summary>
  /// Polynomial order handed to LinearizationBase.FitCurveOnPoints. It is set together with
  /// m_bPolynomialTabular by UsePolynomialTabular.
  /// </summary>
  private int m_nPolynomialTabularOrder = 1;
  /// <summary>
  /// Supplies the voltage used by ReCalculateElectricalValue. The ExcitationSetting setter keeps
  /// the change handler attached to whichever instance is current.
  /// </summary>
  private Excitation_settings m_Excitation_settings;
  /// <summary>
  /// Backing value of SensorLinearizationValid. It starts false, so the first paint that finds a
  /// valid curve raises the change event.
  /// </summary>
  private bool m_bSensorLinearizationValid;
  /// <summary>Required designer variable.</summary>
  private IContainer components;
  /// <summary>
  /// pictureBox1 is the up arrow beside the Y axis and pictureBox2 the right arrow under the X
  /// axis. OnPaint places both unit labels relative to their bounds.
  /// </summary>
  private PictureBox pictureBox1;
  private PictureBox pictureBox2;
  private PictureBox pbInvalid;
  private Label lblConflict;
  /// <summary>
  /// OnPaint reads this to allow deviation mode only for multi-linear segment and polynomial
  /// curves.
  /// </summary>
  private SensorLinConversionType m_LinConversionType = SensorLinConversionType.slctStandard;

  /// <summary>
  /// Raised by the SensorLinearizationValid setter with the new value, and only when the value
  /// actually changes.
  /// </summary>
  internal event BoolEventHandler SensorLinearizationValidtyChanged;

  public LinearizationGraph()
  {
    this.InitializeComponent();
    // ResizeRedraw repaints the whole control on resize, because every rectangle in OnPaint is
    // derived from Width and Height.
    this.SetStyle(ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
    this.BackColor = ColorHelper.SELDAVIK_SILVER_GRAY;
    this.ForeColor = ColorHelper.SELDAVIK_LIGHT_BLUE;
    this.lblConflict.ForeColor = ColorHelper.SELDAVIK_LIGHT_BLUE;
  }

  internal void SetCurrentSensor(ISensor itfSensor) => this.m_itfSensor = itfSensor;

  /// <summary>
  /// With excitation in use, every electrical value is multiplied by the volt value, so the axis
  /// label is fixed to "mV" whatever units were passed.
  /// </summary>
  private string getElectricalUnits(bool useExcitation, string strElectricalUnits)
  {
    return useExcitation ? "mV" : strElectricalUnits;
  }

  /// <summary>
  /// Setup datapoints &amp; ranges in graph, milivolt (electrical) and mil/meter (technical) dimensions.
  /// </summary>
  internal void SetLinearizationSettings(
    SensorLinearizationType sensorLinearizationType,
    List<double> lstValues,
    SensorLinConversionType sensorLinConversionType,
    double dTechnicalRangeMin,
    double dTechnicalRangeMax,
    double dElectricalRangeMin,
    double dElectricalRangeMax,
    string strElectricalUnits)
  {
    // Everything is cleared before the sensor check. An early return therefore leaves NaN ranges
    // and empty lists, which OnPaint treats as "draw nothing".
    this.m_lstPoints.Clear();
    this.m_lstLinePoints.Clear();
    this.m_dTechnicalRangeMax = double.NaN;
    this.m_dTechnicalRangeMin = double.NaN;
    this.m_dElectricalRangeMax = double.NaN;
    this.m_dElectricalRangeMin = double.NaN;
    this.m_strElectricalUnits = string.Empty;
    // Stored even when there is no sensor, because OnPaint reads it to decide on deviation mode.
    this.m_LinConversionType = sensorLinConversionType;
    if (this.m_itfSensor == null)
      return;
    this.m_strElectricalUnits = this.getElectricalUnits(this.UseExcitation, strElectricalUnits);
    this.m_dElectricalRangeMin = dElectricalRangeMin;
    this.m_dElectricalRangeMax = dElectricalRangeMax;
    this.m_dTechnicalRangeMax = dTechnicalRangeMax;
    this.m_dTechnicalRangeMin = dTechnicalRangeMin;
    // Undefined is handled like multi-linear segments and bridge like standard. Any other value
    // leaves both point lists empty while the ranges stay as given.
    switch (this.m_LinConversionType)
    {
      case SensorLinConversionType.slctMultiLinearSegment:
        this.SetupMultiLinearSegment(lstValues);
        break;
      case SensorLinConversionType.slctPolynomial:
        this.SetupPolynomial(lstValues, false);
        break;
      case SensorLinConversionType.slctStandard:
        this.SetupStandard(lstValues);
        break;
      case SensorLinConversionType.slctUndefined:
        this.SetupMultiLinearSegment(lstValues);
        break;
      case SensorLinConversionType.slctBridge:
        this.SetupStandard(lstValues);
        break;
    }
    this.Invalidate();
  }

  /// <summary>
  /// Returns the value multiplied by the excitation voltage, but only when UseExcitation is set and
  /// the excitation units match EXCITATION_VOLT_UNIT. A missing, NaN or non-positive voltage counts
  /// as 1. Example: 2.0 with 5 V excitation gives 10.0.
  /// </summary>
  private double ReCalculateElectricalValue(double dElectricalValue)
  {
    double dScaledValue = dElectricalValue;
    if (this.UseExcitation)
    {
      double? dExcitation = new double?();
      if (this.m_Excitation_settings != null && string.Compare(this.m_Excitation_settings.ExcitationUnits, Resources.EXCITATION_VOLT_UNIT) == 0)
        dExcitation = new double?(this.m_Excitation_settings.ExcitationValue);
      if (!dExcitation.HasValue || double.IsNaN(dExcitation.Value) || dExcitation.Value <= 0.0)
        dExcitation = new double?(1.0);
      dScaledValue *= dExcitation.Value;
    }
    return dScaledValue;
  }

  /// <summary>
  /// lstValues are coefficients, lowest power first. The curve is evaluated on unscaled X and
  /// stored with scaled X. The technical range is replaced by the curve's own minimum and maximum,
  /// so the Y axis always fits the sampled curve.
  /// </summary>
  private void SetupPolynomial(List<double> lstValues, bool bAppendPoints)
  {
    if (lstValues == null || lstValues.Count < 2)
      return;
    int nSamples = 100;
    // 100 samples include both range ends, so there are 99 steps. Example: an electrical range of
    // 0 to 9.9 gives a step of 0.1.
    double dStep = (this.m_dElectricalRangeMax - this.m_dElectricalRangeMin) / (nSamples - 1);
    this.m_dTechnicalRangeMin = double.MaxValue;
    this.m_dTechnicalRangeMax = double.MinValue;
    for (int index = 0; index < nSamples; ++index)
    {
      double xVal = this.m_dElectricalRangeMin + index * dStep;
      double val = this.CalculatePolynomialYVal(xVal, lstValues);
      if (!double.IsNaN(xVal) && !double.IsNaN(val))
      {
        double dScaledX = this.ReCalculateElectricalValue(xVal);
        this.m_lstLinePoints.Add(new PointD(dScaledX, val));
      }
      // A NaN value fails both comparisons, so it never moves the range.
      if (val < this.m_dTechnicalRangeMin)
        this.m_dTechnicalRangeMin = val;
      if (val > this.m_dTechnicalRangeMax)
        this.m_dTechnicalRangeMax = val;
    }
    // The polynomial's markers are only its first and last samples. bAppendPoints is true when the
    // curve is fitted to table pairs, which are the markers already.
    if (this.m_lstLinePoints.Count < 2 || bAppendPoints)
      return;
    this.m_lstPoints.Add(this.m_lstLinePoints[0]);
    this.m_lstPoints.Add(this.m_lstLinePoints[this.m_lstLinePoints.Count - 1]);
  }

  internal bool RelativeDeviation => this.Owner != null && this.Owner.RelativeDeviation;

  internal bool UseExcitation => this.Owner != null && this.Owner.UseExcitation;

  /// <summary>
  /// lstValues is [offset, gain] with technical = offset + gain × electrical, so the electrical
  /// limits come from inverting that at the technical limits. Example: a technical range of 0 to
  /// 100, offset 0 and gain 10 give 0 to 10, or 0 to 50 with 5 V excitation. No markers are added.
  /// </summary>
  private void SetupStandard(List<double> lstValues)
  {
    this.m_dElectricalRangeMin = double.NaN;
    this.m_dElectricalRangeMax = double.NaN;
    if (lstValues == null || lstValues.Count != 2 || double.IsNaN(this.m_dTechnicalRangeMin) || double.IsNaN(this.m_dTechnicalRangeMax))
      return;
    double dOffset = lstValues[0];
    double dGain = lstValues[1];
    if (double.IsNaN(dOffset) || double.IsNaN(dGain))
      return;
    this.m_dElectricalRangeMin = (this.m_dTechnicalRangeMin - dOffset) / dGain;
    this.m_dElectricalRangeMax = (this.m_dTechnicalRangeMax - dOffset) / dGain;
    this.m_dElectricalRangeMin = this.ReCalculateElectricalValue(this.m_dElectricalRangeMin);
    this.m_dElectricalRangeMax = this.ReCalculateElectricalValue(this.m_dElectricalRangeMax);
    this.m_lstLinePoints.Add(new PointD(this.m_dElectricalRangeMin, this.m_dTechnicalRangeMin));
    this.m_lstLinePoints.Add(new PointD(this.m_dElectricalRangeMax, this.m_dTechnicalRangeMax));
  }

  /// <summary>
  /// lstValues is a flat list x0, y0, x1, y1, and so on, with at least two pairs and an even count.
  /// The loop advances index twice per pass. A pair with a NaN in it is dropped. Unscaled copies go
  /// to lstRawPoints for the crossing search, because the technical limits are compared before any
  /// excitation scaling.
  /// </summary>
  private void SetupMultiLinearSegment(List<double> lstValues)
  {
    this.m_dElectricalRangeMin = double.NaN;
    this.m_dElectricalRangeMax = double.NaN;
    if (lstValues == null || lstValues.Count < 4 || lstValues.Count % 2 != 0 || double.IsNaN(this.m_dTechnicalRangeMin) || double.IsNaN(this.m_dTechnicalRangeMax))
      return;
    int count = lstValues.Count;
    List<PointD> lstRawPoints = new List<PointD>();
    for (int index = 0; index < count; ++index)
    {
      double x = lstValues[index++];
      double y = lstValues[index];
      if (!double.IsNaN(x) && !double.IsNaN(y))
      {
        double xScaled = this.ReCalculateElectricalValue(x);
        lstRawPoints.Add(new PointD(x, y));
        this.m_lstPoints.Add(new PointD(xScaled, y));
        if (!this.m_bPolynomialTabular)
          this.m_lstLinePoints.Add(new PointD(xScaled, y));
      }
    }
    // The electrical range becomes the widest span of X where the segment line crosses the
    // technical minimum or maximum, taken before the excitation factor below.
    foreach (double xCrossing in LinearizationGraph.GetXValuesAtY(lstRawPoints, this.m_dTechnicalRangeMin))
    {
      if (double.IsNaN(this.m_dElectricalRangeMin) || xCrossing < this.m_dElectricalRangeMin)
        this.m_dElectricalRangeMin = xCrossing;
      if (double.IsNaN(this.m_dElectricalRangeMax) || xCrossing > this.m_dElectricalRangeMax)
        this.m_dElectricalRangeMax = xCrossing;
    }
    foreach (double xCrossing in LinearizationGraph.GetXValuesAtY(lstRawPoints, this.m_dTechnicalRangeMax))
    {
      if (double.IsNaN(this.m_dElectricalRangeMin) || xCrossing < this.m_dElectricalRangeMin)
        this.m_dElectricalRangeMin = xCrossing;
      if (double.IsNaN(this.m_dElectricalRangeMax) || xCrossing > this.m_dElectricalRangeMax)
        this.m_dElectricalRangeMax = xCrossing;
    }
    // Used only when no segment reaches either technical limit.
    if (double.IsNaN(this.m_dElectricalRangeMin) && double.IsNaN(this.m_dElectricalRangeMax))
    {
      this.m_dElectricalRangeMin = -10.0;
      this.m_dElectricalRangeMax = 10.0;
    }
    // The fit and its sampling run through TaskExtension.StartInMtaAndWait under a wait cursor.
    // SetupPolynomial samples the still-unscaled electrical range and overwrites the technical
    // range with the fitted curve's extremes.
    if (this.m_bPolynomialTabular)
    {
      Cursor current = Cursor.Current;
      Cursor.Current = Cursors.WaitCursor;
      TaskExtension.StartInMtaAndWait(Task.Factory, (Action) (() => this.FitCurveOnPointsMTA(lstValues)));
      Cursor.Current = current;
    }
    // Scaling comes last, so the crossings and any fitted curve above are computed in raw
    // electrical units.
    this.m_dElectricalRangeMin = this.ReCalculateElectricalValue(this.m_dElectricalRangeMin);
    this.m_dElectricalRangeMax = this.ReCalculateElectricalValue(this.m_dElectricalRangeMax);
  }

  /// <summary>
  /// Collects X where each segment's line reaches dYValue. Inner segments keep only crossings
  /// inside their own X span, while the first may extend to the left and the last to the right.
  /// Example: with (0,0), (1,10), (2,30) and Y=40, the first segment's x=4 is rejected and the last
  /// gives 1 + 30/20 = 2.5. Flat segments yield NaN and are dropped.
  /// </summary>
  private static List<double> GetXValuesAtY(List<PointD> lstPoints, double dYValue)
  {
    List<double> xvaluesAtY = new List<double>();
    for (int index = 0; index + 1 < lstPoints.Count; ++index)
    {
      double x = LinearizationGraph.GetXValueAtY(lstPoints[index], lstPoints[index + 1], dYValue);
      if (index > 0 && x < lstPoints[index].X || index + 2 < lstPoints.Count && x > lstPoints[index + 1].X)
        continue;
      if (!double.IsNaN(x))
        xvaluesAtY.Add(x);
    }
    return xvaluesAtY;
  }

  /// <summary>
  /// Inverse of the line through two points. A vertical segment returns its X and a horizontal one
  /// returns NaN. Example: (0,0) to (2,10) at Y=5 has slope 5, giving X=1.
  /// </summary>
  private static double GetXValueAtY(PointD pt1, PointD pt2, double dYValue)
  {
    if (double.IsNaN(dYValue))
      return double.NaN;
    if (pt2.X - pt1.X == 0.0)
      return pt1.X;
    double dSlope = (pt2.Y - pt1.Y) / (pt2.X - pt1.X);
    return double.IsNaN(dSlope) || dSlope == 0.0 ? double.NaN : pt1.X + (dYValue - pt1.Y) / dSlope;
  }

  private static double GetYValueAtX(PointD pt1, PointD pt2, double dXValue)
  {
    if (double.IsNaN(dXValue))
      return double.NaN;
    if (pt2.X - pt1.X == 0.0)
      return double.NaN;
    double dSlope = (pt2.Y - pt1.Y) / (pt2.X - pt1.X);
    return double.IsNaN(dSlope) || dSlope == 0.0 ? double.NaN : dSlope * dXValue + pt1.Y;
  }

  /// <summary>
  /// Fits a polynomial of m_nPolynomialTabularOrder to the flat pair list. It then samples the
  /// result in append mode, so the table pairs stay as the only markers.
  /// </summary>
  private void FitCurveOnPointsMTA(List<double> lstValues)
  {
    List<double> points = LinearizationBase.FitCurveOnPoints(this.m_nPolynomialTabularOrder, lstValues);
    this.SetupPolynomial(points, true);
  }

  /// <summary>
  /// Evaluates c0 + c1·x + c2·x² and so on. Example: coefficients [1, 2, 3] at x=2 give 1 + 4 + 12
  /// = 17.
  /// </summary>
  private double CalculatePolynomialYVal(double xVal, List<double> lstValues)
  {
    int nHighestPower = lstValues.Count - 1;
    double yVal = lstValues[0];
    for (int index = 1; index <= nHighestPower; ++index)
      yVal += lstValues[index] * Math.Pow(xVal, index);
    return yVal;
  }

  protected override void OnPaint(PaintEventArgs e)
  {
    base.OnPaint(e);
    // Nothing is drawn until all four ranges are known, which also keeps the divisions below free
    // of NaN.
    if (double.IsNaN(this.m_dTechnicalRangeMin) || double.IsNaN(this.m_dTechnicalRangeMax) || double.IsNaN(this.m_dElectricalRangeMin) || double.IsNaN(this.m_dElectricalRangeMax))
      return;
    SolidBrush solidBrush = new SolidBrush(this.ForeColor);
    Pen penGrid = new Pen(ColorHelper.SELDAVIK_MACHINE_BLUE);
    Pen penTick = new Pen(this.ForeColor);
    StringFormat format = new StringFormat(StringFormat.GenericTypographic);
    // Local copies, so deviation mode changes only the displayed Y range and not the stored limits
    // used for the end extension.
    double dElectricalRangeMin = this.m_dElectricalRangeMin;
    double dElectricalRangeMax = this.m_dElectricalRangeMax;
    double dTechnicalRangeMin = this.m_dTechnicalRangeMin;
    double dTechnicalRangeMax = this.m_dTechnicalRangeMax;
    double dDeviationSlope = double.NaN;
    double dDeviationOffset = double.NaN;
    // Deviation mode subtracts the straight line through the first and last line points (slope
    // dDeviationSlope, intercept dDeviationOffset), so the Y axis shows how far the curve bends. A
    // non-NaN dDeviationSlope marks this mode for the code below.
    if (this.RelativeDeviation && (this.m_LinConversionType == SensorLinConversionType.slctMultiLinearSegment || this.m_LinConversionType == SensorLinConversionType.slctPolynomial) && this.m_lstLinePoints.Count >= 2)
    {
      // Example: a first point at (0,0) and a last at (10,100) give slope 10 and offset 0. A point
      // at (5,60) then shows a deviation of 10.
      dDeviationSlope = (this.m_lstLinePoints[0].Y - this.m_lstLinePoints[this.m_lstLinePoints.Count - 1].Y) / (this.m_lstLinePoints[0].X - this.m_lstLinePoints[this.m_lstLinePoints.Count - 1].X);
      dDeviationOffset = -(this.m_lstLinePoints[0].X * dDeviationSlope - this.m_lstLinePoints[0].Y);
      dTechnicalRangeMin = double.MaxValue;
      dTechnicalRangeMax = double.MinValue;
      foreach (PointD lstLinePoint in this.m_lstLinePoints)
      {
        double dDeviation = lstLinePoint.Y - lstLinePoint.X * dDeviationSlope - dDeviationOffset;
        if (dDeviation < dTechnicalRangeMin)
          dTechnicalRangeMin = dDeviation;
        if (dDeviation > dTechnicalRangeMax)
          dTechnicalRangeMax = dDeviation;
      }
      // A spread under 0.1% of the full technical span counts as a straight line. The range
      // collapses to zero, and RoundLinearScale then widens it around 0.
      if ((dTechnicalRangeMax - dTechnicalRangeMin) / (this.m_dTechnicalRangeMax - this.m_dTechnicalRangeMin) < 0.001)
        dTechnicalRangeMax = dTechnicalRangeMin = 0.0;
      this.RoundLinearScale(ref dTechnicalRangeMin, ref dTechnicalRangeMax, YDIVISIONS);
    }
    // The largest label height and width are measured first, because the plot rectangle depends on
    // them.
    int nXLabelHeight = 0;
    double dElectricalLabelStep = (dElectricalRangeMax - dElectricalRangeMin) / XDIVISIONS;
    for (int index = 0; index <= XDIVISIONS; ++index)
    {
      double dElectricalValue = dElectricalRangeMin + index * dElectricalLabelStep;
      string str = FloatingPoint.ConvertDoubleToStringTrimmed(dElectricalValue, 4, this.m_strElectricalUnits).Trim();
      int nHeight = (int) Math.Ceiling((double) e.Graphics.MeasureString(str, this.Font, this.Width, format).Height);
      if (nHeight > nXLabelHeight)
        nXLabelHeight = nHeight;
    }
    int nYLabelWidth = 0;
    double dTechnicalLabelStep = (dTechnicalRangeMax - dTechnicalRangeMin) / YDIVISIONS;
    for (int index = 0; index <= YDIVISIONS; ++index)
    {
      double dTechnicalValue = dTechnicalRangeMin + index * dTechnicalLabelStep;
      string str = FloatingPoint.ConvertDoubleToStringTrimmed(dTechnicalValue, 4, this.m_strTechnicalUnits).Trim();
      int nWidth = (int) Math.Ceiling((double) e.Graphics.MeasureString(str, this.Font, this.Width, format).Width);
      if (nWidth > nYLabelWidth)
        nYLabelWidth = nWidth;
    }
    // Half a label height separates the Y label column from the X label row and from the plot.
    int nGap = nXLabelHeight / 2;
    // rectYLabels is the Y label column, rectXLabels the X label row and rectPlot the plot.
    // YANNOUNITWIDTH and TOPSPACING leave room for the rotated unit label and the top margin.
    Rectangle rectYLabels = new Rectangle(YANNOUNITWIDTH, TOPSPACING, nYLabelWidth, this.Height - nGap - TOPSPACING - XANNOUNITHEIGHT - nXLabelHeight);
    Rectangle rectXLabels = new Rectangle(rectYLabels.Right + nGap, rectYLabels.Bottom + nGap, this.Width - rectYLabels.Right - nGap - RIGHTSPACING, nXLabelHeight);
    Rectangle rectPlot = new Rectangle(rectXLabels.Left, rectYLabels.Top, rectXLabels.Width, rectYLabels.Height);
    // The electrical unit text is right-aligned just left of the right arrow. The technical unit
    // text sits in the column under the up arrow.
    Rectangle rectXUnits = new Rectangle(0, this.pictureBox2.Top, this.pictureBox2.Left - 1, this.pictureBox2.Height);
    Rectangle rectYUnits = new Rectangle(this.pictureBox1.Left, this.pictureBox1.Bottom, this.pictureBox1.Width, this.Height - this.pictureBox1.Bottom);
    format.Alignment = StringAlignment.Far;
    format.LineAlignment = StringAlignment.Center;
    e.Graphics.DrawString(this.m_strElectricalUnits, this.Font, solidBrush, (RectangleF) rectXUnits, format);
    format.Alignment = StringAlignment.Near;
    format.LineAlignment = StringAlignment.Center;
    string strYUnits = this.m_strTechnicalUnits;
    if (!double.IsNaN(dDeviationSlope))
      strYUnits = string.Format(Resources.IDS_RELATIVE_DEVIATION, this.m_strTechnicalUnits);
    SizeF sizeF = e.Graphics.MeasureString(strYUnits, this.Font, rectYUnits.Height, format);
    // After the 270° rotation, the text runs upward from the translated origin. Starting it one
    // text length below the arrow makes it end at the arrow's bottom.
    e.Graphics.TranslateTransform(rectYUnits.X + rectYUnits.Width / 2, this.pictureBox1.Bottom + sizeF.Width);
    e.Graphics.RotateTransform(270f);
    e.Graphics.DrawString(strYUnits, this.Font, solidBrush, 0.0f, 0.0f, format);
    e.Graphics.ResetTransform();
    e.Graphics.DrawRectangle(penGrid, rectPlot);
    // An X label whose left edge would not clear the previously drawn label is skipped, while its
    // grid line and tick are still drawn. Y labels are always drawn.
    int nLastLabelRight = int.MinValue;
    format.Alignment = StringAlignment.Center;
    format.LineAlignment = StringAlignment.Near;
    double dXPixelsPerDivision = (double) rectXLabels.Width / XDIVISIONS;
    double dElectricalGridStep = (dElectricalRangeMax - dElectricalRangeMin) / XDIVISIONS;
    for (int index = 0; index <= XDIVISIONS; ++index)
    {
      double dElectricalValue = dElectricalRangeMin + index * dElectricalGridStep;
      string str = FloatingPoint.ConvertDoubleToStringTrimmed(dElectricalValue, 4, this.m_strElectricalUnits).Trim();
      int nWidth = (int) Math.Ceiling((double) e.Graphics.MeasureString(str, this.Font, this.Width, format).Width);
      int nX = (int) (rectXLabels.Left + index * dXPixelsPerDivision);
      Rectangle rectLabel = new Rectangle(nX - nWidth / 2, rectXLabels.Top, nWidth, rectXLabels.Height);
      if (rectLabel.Left > nLastLabelRight)
      {
        e.Graphics.DrawString(str, this.Font, solidBrush, (RectangleF) rectLabel, format);
        nLastLabelRight = rectLabel.Right;
      }
      e.Graphics.DrawLine(penGrid, nX, rectPlot.Top, nX, rectPlot.Bottom);
      e.Graphics.DrawLine(penTick, nX, rectPlot.Bottom - 2, nX, rectPlot.Bottom + 2);
    }
    format.Alignment = StringAlignment.Far;
    format.LineAlignment = StringAlignment.Center;
    double dYPixelsPerDivision = (double) rectYLabels.Height / YDIVISIONS;
    double dTechnicalGridStep = (dTechnicalRangeMax - dTechnicalRangeMin) / YDIVISIONS;
    for (int index = 0; index <= YDIVISIONS; ++index)
    {
      double dTechnicalValue = dTechnicalRangeMin + index * dTechnicalGridStep;
      string str = FloatingPoint.ConvertDoubleToStringTrimmed(dTechnicalValue, 4, this.m_strTechnicalUnits).Trim();
      int nHeight = (int) Math.Ceiling((double) e.Graphics.MeasureString(str, this.Font, this.Width, format).Height);
      // Y grid rows count upward from the bottom of the label column, which shares its top and
      // height with the plot.
      int nY = (int) (rectYLabels.Bottom - index * dYPixelsPerDivision);
      Rectangle rectLabel = new Rectangle(rectYLabels.Left, nY - nHeight / 2, rectYLabels.Width, nHeight);
      e.Graphics.DrawString(str, this.Font, solidBrush, (RectangleF) rectLabel, format);
      e.Graphics.DrawLine(penGrid, rectPlot.Left, nY, rectPlot.Right, nY);
      e.Graphics.DrawLine(penTick, rectPlot.Left - 2, nY, rectPlot.Left + 2, nY);
    }
    // Math.Max(1, …) keeps the divisor positive when the control is too small to leave any plot
    // height or width.
    double dTechnicalPerPixel = (dTechnicalRangeMax - dTechnicalRangeMin) / Math.Max(1, rectPlot.Height);
    double dElectricalPerPixel = (dElectricalRangeMax - dElectricalRangeMin) / Math.Max(1, rectPlot.Width);
    int nTechnicalMinPixels = (int) (dTechnicalRangeMin / dTechnicalPerPixel);
    // Both mappings shift by the range minimum in pixels. Example: an electrical range of 2 to 12
    // over 100 pixels gives 0.1 per pixel and a shift of 20, so X=7 lands at Left − 20 + 70 = Left
    // + 50.
    int nElectricalMinPixels = (int) (dElectricalRangeMin / dElectricalPerPixel);
    bool bValid = true;
    bool? bRising = new bool?();
    List<System.Drawing.Point> lstLinePixels = new List<System.Drawing.Point>();
    foreach (PointD pointD in this.m_lstLinePoints)
    {
      System.Drawing.Point point = default (System.Drawing.Point);
      point.X = rectPlot.Left - nElectricalMinPixels + (int) (pointD.X / dElectricalPerPixel);
      double dY = pointD.Y;
      if (!double.IsNaN(dDeviationSlope))
      {
        dY = pointD.Y - pointD.X * dDeviationSlope - dDeviationOffset;
      }
      // Maps a technical value to a pixel row, with the high end at the top. With a range of
      // 0..100 over 200 pixels, one pixel is 0.5, so 50 lands 100 pixels above the bottom.
      // nTechnicalMinPixels shifts by the range minimum: with -50..50 it is -100, so -50 lands on
      // the bottom edge.
      point.Y = rectPlot.Top + nTechnicalMinPixels + rectPlot.Height - (int) (dY / dTechnicalPerPixel);
      lstLinePixels.Add(point);
      // This runs before bRising is set for the current pair, so the first comparison happens at
      // the third point. The curve stays valid only while every later step keeps the direction of
      // the first step. An equal Y value also breaks it.
      if (bValid && bRising.HasValue)
        bValid = bRising.Value ? (double) this.m_lstLinePoints[lstLinePixels.Count - 2].Y < (double) this.m_lstLinePoints[lstLinePixels.Count - 1].Y : (double) this.m_lstLinePoints[lstLinePixels.Count - 2].Y > (double) this.m_lstLinePoints[lstLinePixels.Count - 1].Y;
      if (lstLinePixels.Count == 2)
      {
        bRising = new bool?((double) this.m_lstLinePoints[0].Y < (double) this.m_lstLinePoints[1].Y);
        if (this.m_lstLinePoints.Count == 2)
          bValid = (double) this.m_lstLinePoints[lstLinePixels.Count - 2].Y != (double) this.m_lstLinePoints[lstLinePixels.Count - 1].Y;
      }
    }
    // Fewer than two line points cannot be checked or drawn, so the linearization is reported
    // invalid.
    if (lstLinePixels.Count >= 2 && this.m_lstLinePoints.Count == lstLinePixels.Count)
    {
      // Each end pixel is moved to where its end segment's line meets a technical limit, so the
      // line spans the whole range. This happens when that end pixel lies outside the plot or the
      // end point lies strictly inside the range. A start rising to the next point extends down to
      // the minimum, and a falling one to the maximum.
      if (!this.m_bPolynomialTabular)
      {
        if (!rectPlot.Contains(lstLinePixels[0]) || this.m_lstLinePoints[0].Y > this.m_dTechnicalRangeMin && this.m_lstLinePoints[0].Y < this.m_dTechnicalRangeMax)
        {
          PointD pt1 = this.m_lstLinePoints[0];
          PointD pt2 = this.m_lstLinePoints[1];
          double dTechnicalLimit = this.m_dTechnicalRangeMin;
          if (pt2.Y < pt1.Y)
            dTechnicalLimit = this.m_dTechnicalRangeMax;
          double dXAtLimit = LinearizationGraph.GetXValueAtY(pt1, pt2, dTechnicalLimit);
          if (!double.IsNaN(dDeviationSlope))
          {
            // In deviation mode the limit becomes its deviation at the crossing X, matching how
            // the other points were mapped.
            dTechnicalLimit = dTechnicalLimit - dXAtLimit * dDeviationSlope - dDeviationOffset;
          }
          if (!double.IsNaN(dXAtLimit))
          {
            System.Drawing.Point point = default (System.Drawing.Point);
            point.X = rectPlot.Left - nElectricalMinPixels + (int) (dXAtLimit / dElectricalPerPixel);
            point.Y = rectPlot.Top + nTechnicalMinPixels + rectPlot.Height - (int) (dTechnicalLimit / dTechnicalPerPixel);
            // The extended point is clamped to the Int16 range, the same bounds the marker filter
            // below uses.
            point.X = Math.Min(short.MaxValue, point.X);
            point.X = Math.Max(short.MinValue, point.X);
            point.Y = Math.Min(short.MaxValue, point.Y);
            point.Y = Math.Max(short.MinValue, point.Y);
            lstLinePixels[0] = point;
          }
        }
        // The last segment uses the mirror rule: it extends up to the maximum when rising and down
        // to the minimum when falling.
        if (!rectPlot.Contains(lstLinePixels[lstLinePixels.Count - 1]) || this.m_lstLinePoints[this.m_lstLinePoints.Count - 1].Y > this.m_dTechnicalRangeMin && this.m_lstLinePoints[this.m_lstLinePoints.Count - 1].Y < this.m_dTechnicalRangeMax)
        {
          PointD pt1 = this.m_lstLinePoints[this.m_lstLinePoints.Count - 2];
          PointD pt2 = this.m_lstLinePoints[this.m_lstLinePoints.Count - 1];
          double dTechnicalLimit = this.m_dTechnicalRangeMax;
          if (pt2.Y < pt1.Y)
            dTechnicalLimit = this.m_dTechnicalRangeMin;
          double dXAtLimit = LinearizationGraph.GetXValueAtY(pt1, pt2, dTechnicalLimit);
          if (!double.IsNaN(dDeviationSlope))
          {
            dTechnicalLimit = dTechnicalLimit - dXAtLimit * dDeviationSlope - dDeviationOffset;
          }
          if (!double.IsNaN(dXAtLimit))
          {
            System.Drawing.Point point = default (System.Drawing.Point);
            point.X = rectPlot.Left - nElectricalMinPixels + (int) (dXAtLimit / dElectricalPerPixel);
            point.Y = rectPlot.Top + nTechnicalMinPixels + rectPlot.Height - (int) (dTechnicalLimit / dTechnicalPerPixel);
            point.X = Math.Min(short.MaxValue, point.X);
            point.X = Math.Max(short.MinValue, point.X);
            point.Y = Math.Min(short.MaxValue, point.Y);
            point.Y = Math.Max(short.MinValue, point.Y);
            lstLinePixels[lstLinePixels.Count - 1] = point;
          }
        }
      }
      Pen penLine;
      // A curve that is not strictly monotonic is drawn red.
      if (bValid)
        penLine = new Pen(ColorHelper.SELDAVIK_LIGHT_BLUE, 1f);
      else
        penLine = new Pen(Color.Red, 1f);
      Rectangle rectLineClip = rectPlot;
      // Inflating by one pixel keeps a line that runs along the plot border from being clipped
      // away.
      rectLineClip.Inflate(1, 1);
      e.Graphics.SetClip(rectLineClip);
      e.Graphics.DrawLines(penLine, lstLinePixels.ToArray());
      e.Graphics.ResetClip();
      penLine.Dispose();
    }
    else
      bValid = false;
    // Set on every paint. The setter updates the warning visibility each time but raises the event
    // only on a change.
    this.SensorLinearizationValid = bValid;
    List<System.Drawing.Point> lstMarkerPixels = new List<System.Drawing.Point>();
    foreach (PointD lstPoint in this.m_lstPoints)
    {
      System.Drawing.Point point = default (System.Drawing.Point);
      point.X = rectPlot.Left - nElectricalMinPixels + (int) (lstPoint.X / dElectricalPerPixel);
      double dY = lstPoint.Y;
      if (!double.IsNaN(dDeviationSlope))
      {
        dY = lstPoint.Y - lstPoint.X * dDeviationSlope - dDeviationOffset;
      }
      point.Y = rectPlot.Top + nTechnicalMinPixels + rectPlot.Height - (int) (dY / dTechnicalPerPixel);
      // Markers whose pixel position falls outside the Int16 range are dropped rather than
      // clamped.
      if (point.X <= short.MaxValue && point.X >= short.MinValue && point.Y <= short.MaxValue && point.Y >= short.MinValue)
        lstMarkerPixels.Add(point);
    }
    Rectangle rectMarkerClip = rectPlot;
    // The 5-pixel margin lets a marker centred on the plot edge show in full.
    rectMarkerClip.Inflate(5, 5);
    e.Graphics.SetClip(rectMarkerClip);
    foreach (System.Drawing.Point ptPoint in lstMarkerPixels)
      this.DrawPoint(e.Graphics, ptPoint);
    e.Graphics.ResetClip();
  }

  private void DrawPoint(Graphics graphics, System.Drawing.Point ptPoint)
  {
    Image image = Resources.balletje_9x9;
    // Offsetting by 4 centres a 9-pixel image on the point.
    Rectangle destRect = new Rectangle(ptPoint.X - 4, ptPoint.Y - 4, image.Width, image.Height);
    graphics.DrawImageUnscaledAndClipped(image, destRect);
  }

  /// <summary>
  /// A null unit becomes empty. The new label shows on the repaint requested here.
  /// </summary>
  internal void SetUnits(string strTU)
  {
    if (strTU == null)
      strTU = string.Empty;
    this.m_strTechnicalUnits = strTU;
    this.Invalidate();
  }

  /// <summary>Expand a linear scale so that it starts and ends</summary>
  /// <param name="dStart">[in,out] Starting value of scale</param>
  /// <param name="dEnd">[in,out] Ending value of scale</param>
  /// <param name="nDiv">Number of divisions</param>
  public void RoundLinearScale(ref double dStart, ref double dEnd, int nDiv)
  {
    // Up to 5 step sizes are tried before falling back to simple padding.
    int nMaxTries = 5;
    double dStep = 0.0;
    double dScaleStart = 0.0;
    double dScaleEnd = 0.0;
    if (nDiv < 2)
      return;
    double dRange = dEnd - dStart;
    // An empty or reversed range is rebuilt with nDiv units around dEnd, using integer division.
    // Example: 0 to 0 with 10 divisions becomes −5 to 5.
    if (dRange <= 0.0)
    {
      dEnd += nDiv / 2;
      dStart = dEnd - nDiv;
      dRange = dEnd - dStart;
    }
    if (double.IsInfinity(dRange))
    {
      dStart = 0.0;
      dEnd = nDiv;
      dRange = dEnd - dStart;
    }
    double dRawStep = dRange / nDiv;
    if (dRawStep <= 0.0)
      return;
    // The raw step is rounded up to a whole multiple of its power of ten. Example: 15 to 105 over
    // 9 divisions gives a raw step of 9, so power 1 and multiplier 9.
    double a = Math.Floor(Math.Log10(dRawStep));
    double dPowerOfTen = Math.Pow(10.0, a);
    double dMultiplier = Math.Ceiling(dRawStep / dPowerOfTen);
    double dLeadDivisions = 0.0;
    double dDivisions = 1.0 * nDiv;
    int index;
    for (index = 0; index < nMaxTries; ++index)
    {
      dStep = dPowerOfTen * dMultiplier;
      // The start snaps down to a multiple of the step, and the end is nDiv steps beyond it. In
      // the example, step 9 gives 9 to 99, which misses 105, so the multiplier becomes 10 and the
      // result is 10 to 110.
      long nStartSteps = (long) Math.Floor((dStart - dStep * dLeadDivisions) / dStep);
      dScaleStart = nStartSteps * dStep + dLeadDivisions * dStep;
      dScaleEnd = dScaleStart + (dDivisions - dLeadDivisions) * dStep;
      a = dScaleEnd - dEnd;
      if (a >= 0.0)
        break;
      // Above 9.5 the multiplier grows in tens instead of ones.
      dMultiplier += dMultiplier > 9.5 ? 10.0 : 1.0;
    }
    if (index < nMaxTries)
    {
      // The result is shifted down by whole steps equal to half the overshoot, rounded down, to
      // centre the data. An overshoot of 5 with step 10 gives no shift.
      double dShift = dStep * Math.Floor(a / (2.0 * dStep));
      dStart = dScaleStart - dShift;
      dEnd = dScaleEnd - dShift;
    }
    else
    {
      // The fallback keeps the first step size and pads both ends equally until nDiv steps fit.
      dMultiplier = Math.Ceiling(dRawStep / dPowerOfTen);
      dStep = dPowerOfTen * dMultiplier;
      a = (dDivisions - dLeadDivisions) * dStep - (dEnd - dStart);
      dStart -= a / 2.0;
      dEnd += a / 2.0;
    }
  }

  /// <summary>
  /// Only stores the mode and order. They take effect on the next SetLinearizationSettings call and
  /// the repaint that follows.
  /// </summary>
  internal void UsePolynomialTabular(bool UsePolynomial, int Order)
  {
    this.m_bPolynomialTabular = UsePolynomial;
    this.m_nPolynomialTabularOrder = Order;
  }

  /// <summary>
  /// Setting false shows the warning icon and conflict label. Setting true hides them.
  /// </summary>
  internal bool SensorLinearizationValid
  {
    get => this.m_bSensorLinearizationValid;
    set
    {
      this.pbInvalid.Visible = !value;
      this.lblConflict.Visible = !value;
      if (this.m_bSensorLinearizationValid == value)
        return;
      this.m_bSensorLinearizationValid = value;
      if (this.SensorLinearizationValidtyChanged == null)
        return;
      this.SensorLinearizationValidtyChanged(this.m_bSensorLinearizationValid);
    }
  }

  /// <summary>
  /// Source of the RelativeDeviation and UseExcitation flags, and the object asked to rebuild the
  /// graph when the excitation voltage changes. While it is null, both flags read false.
  /// </summary>
  internal LinearizationBase Owner { get; set; }

  /// <summary>
  /// Write-only. The handler is moved from the previous settings object to the new one, so only the
  /// current one can trigger a rebuild.
  /// </summary>
  internal Excitation_settings ExcitationSetting
  {
    set
    {
      if (this.m_Excitation_settings != null)
        this.m_Excitation_settings.ExcititationVoltageChanged -= new EventHandler(this.m_Excitation_settings_ExcititationVoltageChanged);
      this.m_Excitation_settings = value;
      if (this.m_Excitation_settings == null)
        return;
      this.m_Excitation_settings.ExcititationVoltageChanged += new EventHandler(this.m_Excitation_settings_ExcititationVoltageChanged);
    }
  }

  private void m_Excitation_settings_ExcititationVoltageChanged(object sender, EventArgs e)
  {
    // Without an owner, voltage changes are ignored. Otherwise the owner recomputes and passes new
    // settings back.
    if (this.Owner == null)
      return;
    this.Owner.UpdateGraph();
  }

  /// <summary> 
  /// Clean up any resources being used.
  /// </summary>
  protected override void Dispose(bool disposing)
  {
    if (disposing && this.components != null)
      this.components.Dispose();
    base.Dispose(disposing);
  }

  /// <summary> 
  /// Required method for Designer support - do not modify 
  /// the contents of this method with the code editor.
  /// </summary>
  private void InitializeComponent()
  {
    ComponentResourceManager componentResourceManager = new ComponentResourceManager(typeof (LinearizationGraph));
    this.pictureBox1 = new PictureBox();
    this.pictureBox2 = new PictureBox();
    this.pbInvalid = new PictureBox();
    this.lblConflict = new Label();
    ((ISupportInitialize) this.pictureBox1).BeginInit();
    ((ISupportInitialize) this.pictureBox2).BeginInit();
    ((ISupportInitialize) this.pbInvalid).BeginInit();
    this.SuspendLayout();
    this.pictureBox1.Image = Resources.arrow_small_up_16x32;
    componentResourceManager.ApplyResources(this.pictureBox1, "pictureBox1");
    this.pictureBox1.Name = "pictureBox1";
    this.pictureBox1.TabStop = false;
    componentResourceManager.ApplyResources(this.pictureBox2, "pictureBox2");
    this.pictureBox2.Image = Resources.arrow_small_right_32x16;
    this.pictureBox2.Name = "pictureBox2";
    this.pictureBox2.TabStop = false;
    componentResourceManager.ApplyResources(this.pbInvalid, "pbInvalid");
    this.pbInvalid.Image = Resources.InvalidWarning_icon_16x16;
    this.pbInvalid.Name = "pbInvalid";
    this.pbInvalid.TabStop = false;
    componentResourceManager.ApplyResources(this.lblConflict, "lblConflict");
    this.lblConflict.Name = "lblConflict";
    this.AutoScaleMode = AutoScaleMode.None;
    this.Controls.Add(this.lblConflict);
    this.Controls.Add(this.pbInvalid);
    this.Controls.Add(this.pictureBox2);
    this.Controls.Add(this.pictureBox1);
    componentResourceManager.ApplyResources(this, "$this");
    this.Name = nameof (LinearizationGraph);
    ((ISupportInitialize) this.pictureBox1).EndInit();
    ((ISupportInitialize) this.pictureBox2).EndInit();
    ((ISupportInitialize) this.pbInvalid).EndInit();
    this.ResumeLayout(false);
    this.PerformLayout();
  }
}
}
