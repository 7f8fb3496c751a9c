//***************************************************************************
// File: ColorManager.cs
//
// Description:
// Static helper class to manage graph color mapping and can be used to manipulate
// default colors. 
//
// Summary of Classes and Methods:
// public ColorManager
//      public GetCarouselColor()                                               [static]
//      public GetCarouselColor()                                               [static]
//      public GetContrastingColor()                                            [static]
//***************************************************************************

using System;
using System.Windows.Input;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace PRIROLOR.Platform.Presentation.Contour
{
  /// <summary>
  /// Static color helper whose lazily built caches (color tables, the named CompositeGraphColors
  /// map and the last-used dictionary) fill on first access and are then reused for the life of the
  /// process.
  /// </summary>
  public static class ColorManager
  {
    #region Public Static

    /// <summary>
    /// A new Colors.Green value is returned on each read, so callers may change their copy without
    /// affecting later reads.
    /// </summary>
    public static Color DefaultReferenceCurveColor
    {
      get { return Colors.Green; }
    }

    public static byte ReferenceCurveOpasity
    {
      get { return 70; }
    }

    #endregion

    #region Class Data and Methods

    /// <summary>
    /// Runs before any static member is first used, so GetCarouselColor(int) can rely on
    /// carouselColors holding exactly three entries.
    /// </summary>
    static ColorManager()
    {
      carouselColors = new Color[] { Colors.Gold, Colors.Navy, Colors.RoyalBlue };
    }

    /// <summary>
    /// GetCarouselColor(int) indexes this array with a value from 0 to 2, so the hard-coded 3 in
    /// that method must match its length.
    /// </summary>
    private static Color[] carouselColors;

    #endregion

    #region Manage Default Graph Colors

    /// <summary>
    /// Reads the graph's current colors, builds a GraphColors from the existing table plus the
    /// given curve, fill and overlay values, wraps it in a new CompositeGraphColors and pushes it
    /// back with SetColors; when GetColors returns null the call does nothing.
    /// </summary>
    private static void SetCurveColors(CompositeGraph graph, Color? primaryCurve, Color? primaryFill, Color[] overlays)
    {
      // The graph's colors are not changed in place: a new pair of tables is built and handed back
      // through SetColors below.
      CompositeGraphColors colors = graph.GetColors();

      if (colors == null)
        return;

      GraphColors table = colors.GraphColors;

      GraphColors gtable = new GraphColors(
        table,
        primaryCurve,
        primaryFill,
        overlays);

      CompositeGraphColors cgtable = new CompositeGraphColors(colors, gtable);

      graph.SetColors(cgtable);

    }

    /// <summary>
    /// The explicit Color? conversions are needed because calling with plain Color arguments would
    /// bind to this same overload, since it is the better match, and recurse without end.
    /// </summary>
    public static void SetCurveColors(CompositeGraph graph, Color primaryCurve, Color primaryFill, Color[] overlays)
    {
      SetCurveColors(graph, new Color?(primaryCurve), new Color?(primaryFill), overlays);
    }

    /// <summary>
    /// The null fill and overlays cannot convert to Color, so overload resolution picks the private
    /// Color? version.
    /// </summary>
    public static void SetPrimaryCurveColor(CompositeGraph graph, Color color)
    {
      SetCurveColors(graph, color, null, null);
    }

    public static void SetPrimaryCurveColor(CompositeGraph graph, Color curve, Color fill)
    {
      SetCurveColors(graph, curve, fill, null);
    }

    /// <summary>
    /// With null curve and fill, this resolves to the private Color? overload and passes only the
    /// overlay array.
    /// </summary>
    public static void SetOverlayColors(CompositeGraph graph, Color[] colors)
    {
      SetCurveColors(graph, null, null, colors);
    }

    /// <summary>
    /// Rebuilds the table by copying every field of the current GraphColors and replacing only the
    /// two gripper arguments; like SetCurveColors, it does nothing when the graph has no colors.
    /// </summary>
    public static void SetGripperColor(CompositeGraph graph, Color border, Color fill)
    {
      CompositeGraphColors colors = graph.GetColors();

      if (colors == null)
        return;

      GraphColors table = colors.GraphColors;

      // The constructor is positional, so the argument order must stay as written; border and fill
      // take the eighth and ninth slots, between Fill and Overlays.
      GraphColors gtable = new GraphColors(
        table.Background,
        table.Grid,
        table.Cursor,
        table.Curve,
        table.ReferenceCurve,
        table.OverlayMask,
        table.Fill,
        border,
        fill,
        table.Overlays);

      CompositeGraphColors cgtable = new CompositeGraphColors(colors, gtable);

      graph.SetColors(cgtable);
    }
    #endregion

    #region Manage Multiple Graph Colors

    /// <summary>
    /// Cycles through the three carousel colors; index must be non-negative for the array lookup.
    /// Example: index 7 gives value 2 and use 7 - 6 = 1, which returns Colors.Navy.
    /// </summary>
    public static Color GetCarouselColor(int index)
    {
      int remainder;
      int value = Math.DivRem(index, 3, out remainder);
      // Equals index % 3 for non-negative index, the same number DivRem puts in remainder.
      int use = index - (3 * value);
      return carouselColors[use];
    }

    #endregion
    
    #region Contrasting Color

    /// <summary>
    /// Inverts each channel as 256 minus its value, with 0 mapped to 255; a null input gives black.
    /// Example: (200, 0, 1) becomes (56, 255, 255). FromRgb sets full alpha whatever the input
    /// alpha was.
    /// </summary>
    public static Color GetContrastingColor(Color? color)
    {
      if (!color.HasValue)
        return Colors.Black;

      // The guard keeps 256 - 0 = 256 out of the byte cast, where it would wrap to 0.
      int newR = (color.Value.R > 0) ? 256 - color.Value.R : 255;
      int newG = (color.Value.G > 0) ? 256 - color.Value.G : 255;
      int newB = (color.Value.B > 0) ? 256 - color.Value.B : 255;

      return Color.FromRgb((byte)newR, (byte)newG, (byte)newB);
    }

    #endregion

    #region Get Carousel Color

    /// <summary>
    /// Builds three shades of baseColor, each 20 brighter per channel than the one before and
    /// clamped at 255, then picks one by index modulo 3. Example: base (100, 230, 10) with index 5
    /// gives use 2, so each channel gets +40, which yields (140, 255, 50).
    /// </summary>
    public static Color GetCarouselColor(Color baseColor, int index)
    {
      byte lum = 20;
      List<Color> list = new List<Color>(3);
      for (int i = 0; i < 3; i++)
      {
        // The sum is computed in int, so values above 255 can be clamped below before the byte
        // cast.
        int r = baseColor.R + (i * lum);
        int g = baseColor.G + (i * lum);
        int b = baseColor.B + (i * lum);

        if (r > 255)
          r = 255;
        if (g > 255)
          g = 255;
        if (b > 255)
          b = 255;

        list.Add(Color.FromRgb((byte)r, (byte)g, (byte)b));
      }

      //calculate the right index
      int remainder;
      int value = Math.DivRem(index, 3, out remainder);
      int use = index - (3 * value);
      return list[use];
    }

    #endregion

    #region Get Compatible Color Types

    /// <summary>
    /// Reads bits 16 to 23 of a 0xAARRGGBB value; the byte cast drops any alpha in the top byte.
    /// </summary>
    public static byte GetRValue(uint intColor)
    {
      return (byte)(intColor >> 16);
    }

    public static byte GetGValue(uint intColor)
    {
      return (byte)(intColor >> 8);
    }

    public static byte GetBValue(uint intColor)
    {
      return (byte)(intColor);
    }

    /// <summary>
    /// Packs the channels as 0x00RRGGBB, so the alpha of color is discarded.
    /// </summary>
    public static uint GetIntColor(System.Windows.Media.Color color)
    {
      return GetIntColor(color.R, color.G, color.B);
    }

    /// <summary>
    /// Puts alpha in the top byte, which gives 0xAARRGGBB.
    /// </summary>
    public static uint GetIntColor(System.Windows.Media.Color color, byte alpha)
    {
      return GetIntColor(color) | ((uint)alpha << 24);
    }

    /// <summary>
    /// opasity is scaled to 0 to 255 and truncated, not rounded; for example 0.5 gives 127.5, which
    /// becomes 127.
    /// </summary>
    public static uint GetIntColor(System.Windows.Media.Color color, double opasity)
    {
      return GetIntColor(color, (byte)(opasity * 255));
    }

    /// <summary>
    /// Example: R 0x12, G 0x34, B 0x56 gives 0x123456.
    /// </summary>
    public static uint GetIntColor(byte R, byte G, byte B)
    {
      int intColor = R << 16;
      intColor |= G << 8;
      intColor |= B;

      return (uint)intColor;
    }

    /// <summary>
    /// Turns a Win32 value, with red in the low byte and blue in bits 16 to 23, into the 0xRRGGBB
    /// layout by swapping the red and blue bytes. Example: 0x563412 gives 0x123456.
    /// </summary>
    public static uint GetIntColor(long win32Color)
    {
      byte R = (byte)(win32Color);
      byte G = (byte)(win32Color >> 8);
      byte B = (byte)(win32Color >> 16);

      return GetIntColor(R, G, B);
    }

    public static uint GetWin32Color(System.Windows.Media.Color color)
    {
      return GetWin32Color(color.R, color.G, color.B);
    }

    /// <summary>
    /// Inverse of GetIntColor(long): red goes to the low byte and blue to bits 16 to 23, so R 0x12,
    /// G 0x34, B 0x56 gives 0x563412.
    /// </summary>
    public static uint GetWin32Color(byte R, byte G, byte B)
    {
      int win32Color = R;
      win32Color |= G << 8;
      win32Color |= B << 16;

      return (uint)win32Color;
    }

    /// <summary>
    /// Takes only the low three bytes, so the result always has full alpha even if intColor carried
    /// an alpha byte.
    /// </summary>
    public static System.Windows.Media.Color GetColor(uint intColor)
    {
      return System.Windows.Media.Color.FromRgb(GetRValue(intColor), GetGValue(intColor), GetBValue(intColor));
    }

    #endregion

    #region Unique Color Validation
    // allColors: the list of colors to check uniqueness against 
    // stopIndex: the index in the array of this color.  stop checking at this point (we only check previous items)
    static bool IsUnique(Color c, Color[] allColors, int stopIndex)
    {
      // Any out-of-range or empty case counts as unique, so the first element (stopIndex 0) is
      // never changed by ValidateUniqueColors.
      if (allColors == null)
        return true;

      if (!allColors.Any())
        return true;

      if (stopIndex > allColors.Length - 1)
        return true;

      if (stopIndex <= 0)
        return true;

      for (int i = 0; i < stopIndex; i++)
      {
        Color triedColor = allColors[i];
        // Color equality here includes alpha, so two colors with the same RGB but different alpha
        // count as distinct.
        if (triedColor == c)
        {
          return false;
        }
      }
      return true;
    }

    // Definition of color subspace: [1,1,1] -> [254,254,254] 
    // wraps to [0,0,0] after [255,255,255]
    static Color IncrementColor(Color color)
    {
      // Steps red first, then green, then blue, without resetting the lower channels. Example:
      // (255, 10, 0) becomes (255, 11, 0), and (255, 255, 255) becomes black. FromRgb also forces
      // full alpha.
      byte r = color.R;
      byte g = color.G;
      byte b = color.B;
      if (r < 255)
      {
        r++;
        return Color.FromRgb(r, g, b);
      }
      else if (g < 255)
      {
        g++;
        return Color.FromRgb(r, g, b);
      }
      else if (b < 255)
      {
        b++;
        return Color.FromRgb(r, g, b);
      }
      else
        return Color.FromRgb(0, 0, 0);
    }
    /// <summary>
    /// Edits the array in place: each entry is compared only with the entries before it, which have
    /// already been made distinct, and is stepped with IncrementColor until it matches none of
    /// them. Example: [Red, Red] becomes [Red, (255, 1, 0)].
    /// </summary>
    public static void ValidateUniqueColors(Color[] colors)
    {
      if (colors == null)
        return;

      for (int i = 0; i < colors.Length; i++)
      {
        // while color i is not unique in the entire set, keep incrementing it 
        while (!IsUnique(colors[i], colors, i))
        {
          colors[i] = IncrementColor(colors[i]);
        }
      }
    }
    #endregion

    #region Color Tables: Win32 (BGR)

    /// <summary>
    /// Raw Win32 values for the default palette, turned into a ColorTable named "Default" by
    /// DefaultColorTable.
    /// </summary>
    private static long[] defaultTable_win32 = new long[]{
0, 
196608, 
393216, 
589824, 
786688, 
983552, 
1180416, 
1377536, 
1574400, 
1771520, 
1968640, 
2165760, 
2362880, 
2560256, 
2757376, 
2954752, 

3152128, 

3349504, 

3546880, 

3744512, 

3941888, 

4139520, 

4337152, 

4534528, 

4732160, 

4929792, 

5127424, 

5325056, 
5522688, 
5720320, 
5917952, 
6115584, 
6313216, 
6510848, 
6708480, 
6905856, 
7103488, 
7301120, 
7498496, 
7696128, 

7893504, 

8090880, 

8288256, 

8485632, 

8683008, 

8880384, 

9077504, 

9274624, 

9471744, 

9668864, 

9865728, 

10062592, 

10259456, 
10456320, 
10652928, 
10849536, 
11046144, 
11242752, 
11439104, 
11635456, 
11831552, 
12027904, 
12224000, 
12419840, 
12615936, 
12811776, 
13007360, 
13203200, 
13398784, 
13594112, 
13789696, 
13985024, 
14180096, 
14375424, 
14570496, 
14765568, 
14960384, 
15155200, 
15350016, 
15544832, 
15739392, 
15933952, 
16128512, 
16322816, 
16517120, 
16711680, 16711686, 16711692, 16711698, 16711704, 16711710, 16711716, 16711722, 16711728, 16711734, 16711740, 16711746, 16711752, 16711758, 16711765, 16711771, 16711777, 16711783, 16711789, 16711795, 16711801, 16711807, 16711813, 16711819, 16711825, 16711831, 16711837, 16711843, 16711850, 16711856, 16711862, 16711868, 16711874, 16711880, 16711886, 16711892, 16711898, 16711904, 16711910, 16711916, 16711922, 16711928, 16711935, 
16253183, 15859967, 15466751, 15073535, 14680319, 14287103, 13893887, 13500671, 13107455, 12714239, 12321023, 11927807, 11534591, 11141375, 10682623, 10289407, 9896191, 9502975, 9109759, 8716543, 8323327, 7930111, 7536895, 7143679, 6750463, 6357247, 5964031, 5570815, 5112063, 4718847, 4325631, 3932415, 3539199, 3145983, 2752767, 2359551, 1966335, 1573119, 1179903, 786687, 393471, 
255, 
255, 
134143, 
333823, 
599038, 
798462, 
997886, 
1197310, 
1396478, 
1595647, 
1794815, 
1993983, 
2127359, 
2326271, 
2524927, 
2789375, 
2988031, 
3186431, 
3319551, 
3517951, 
3781631, 
3980031, 
4178175, 
4310527, 
4508671, 
4706559, 
4969726, 
5167614, 
5365246, 
5562878, 
5760255, 
5957631, 
6155007, 
6352383, 
6483967, 
6681087, 
6878207, 
7140863, 
7337727, 
7469055, 
7665919, 
7928319, 
8124927, 
8321535, 
8518143, 
8649215, 
8845823, 
9042431, 
9304318, 
9500926, 
9697278, 
9893631, 
10090239, 
10286591, 
10482943, 
10679295, 
10810111, 
11006463, 
11202815, 
11464703, 
11661055, 
11857407, 
12053759, 
12250111, 
12446719, 
12643071, 
12839423, 
12970495, 
13166847, 
13428990, 
13625598, 
13822206, 
14018815, 
14215679, 
14412287, 
14609151, 
14806015, 
14937343, 
15134207, 
15331327, 
15593727, 
15790847, 
15987967, 
16185087, 
16382463, 
16579839, 
16777215};
    #endregion
    #region Black White Table
    /// <summary>
    /// Raw Win32 values for the table that BlackWhiteTable exposes under the name "Grayscale".
    /// </summary>
    private static long[] blackWhiteTable_win32 = new long[]{
0, 
65793, 
131586, 
197379, 
263172, 
328965, 
394758, 
460551, 
526344, 
592137, 
657930, 
723723, 
789516, 
855309, 
921102, 
986895, 
1052688, 
1118481, 
1184274, 
1250067, 
1315860, 
1381653, 
1447446, 
1513239, 
1579032, 
1644825, 
1710618, 
1776411, 
1842204, 
1907997, 
1973790, 
2039583, 
2105376, 
2171169, 
2236962, 
2302755, 
2368548, 
2434341, 
2500134, 
2565927, 
2631720, 
2697513, 
2763306, 
2829099, 
2894892, 
2960685, 
3026478, 
3092271, 
3158064, 
3223857, 
3289650, 
3355443, 
3421236, 
3487029, 
3552822, 
3618615, 
3684408, 
3750201, 
3815994, 
3881787, 
3947580, 
4013373, 
4079166, 
4144959, 
4210752, 
4276545, 
4342338, 
4408131, 
4473924, 
4539717, 
4605510, 
4671303, 
4737096, 
4802889, 
4868682, 
4934475, 
5000268, 
5066061, 
5131854, 
5197647, 
5263440, 
5329233, 
5395026, 
5460819, 
5526612, 
5592405, 
5658198, 
5723991, 
5789784, 
5855577, 
5921370, 
5987163, 
6052956, 
6118749, 
6184542, 
6250335, 
6316128, 
6381921, 
6447714, 
6513507, 
6579300, 
6645093, 
6710886, 
6776679, 
6842472, 
6908265, 
6974058, 
7039851, 
7105644, 
7171437, 
7237230, 
7303023, 
7368816, 
7434609, 
7500402, 
7566195, 
7631988, 
7697781, 
7763574, 
7829367, 
7895160, 
7960953, 
8026746, 
8092539, 
8158332, 
8224125, 
8289918, 
8355711, 
8421504, 
8487297, 
8553090, 
8618883, 
8684676, 
8750469, 
8816262, 
8882055, 
8947848, 
9013641, 
9079434, 
9145227, 
9211020, 
9276813, 
9342606, 
9408399, 
9474192, 
9539985, 
9605778, 
9671571, 
9737364, 
9803157, 
9868950, 
9934743, 
10000536, 
10066329, 
10132122, 
10197915, 
10263708, 
10329501, 
10395294, 
10461087, 
10526880, 
10592673, 
10658466, 
10724259, 
10790052, 
10855845, 
10921638, 
10987431, 
11053224, 
11119017, 
11184810, 
11250603, 
11316396, 
11382189, 
11447982, 
11513775, 
11579568, 
11645361, 
11711154, 
11776947, 
11842740, 
11908533, 
11974326, 
12040119, 
12105912, 
12171705, 
12237498, 
12303291, 
12369084, 
12434877, 
12500670, 
12566463, 
12632256, 
12698049, 
12763842, 
12829635, 
12895428, 
12961221, 
13027014, 
13092807, 
13158600, 
13224393, 
13290186, 
13355979, 
13421772, 
13487565, 
13553358, 
13619151, 
13684944, 
13750737, 
13816530, 
13882323, 
13948116, 
14013909, 
14079702, 
14145495, 
14211288, 
14277081, 
14342874, 
14408667, 
14474460, 
14540253, 
14606046, 
14671839, 
14737632, 
14803425, 
14869218, 
14935011, 
15000804, 
15066597, 
15132390, 
15198183, 
15263976, 
15329769, 
15395562, 
15461355, 
15527148, 
15592941, 
15658734, 
15724527, 
15790320, 
15856113, 
15921906, 
15987699, 
16053492, 
16119285, 
16185078, 
16250871, 
16316664, 
16382457, 
16448250, 
16514043, 
16579836, 
16645629, 
16711422, 
16777215
    };
    #endregion
    #region ASQ Table
    /// <summary>
    /// Raw Win32 values passed to ColorTable as the "ASQ" table.
    /// </summary>
    private static long[] asqTable_win32 = new long[]{
0, 
262144, 
655360, 
1048576, 
1507328, 
1900544, 
2293760, 
2686976, 
3080192, 
3473408, 
3866624, 
4259840, 
4653056, 
5046272, 
5439488, 
5898240, 
6291456, 
6684672, 
7077888, 
7471104, 
7864320, 
8257536, 
8650752, 
9043968, 
9502720, 
9895936, 
10289152, 
10682368, 
11141120, 
11534336, 
11927552, 
12320768, 
12713984, 
13107200, 
13500416, 
13893632, 
14286848, 
14680064, 
15073280, 
15466496, 
15859712, 
16252928, 
16646144, 
16647168, 16648960, 16650496, 16652032, 16653568, 16655104, 16656640, 16658176, 16659712, 16661248, 16662784, 16664320, 16665856, 16667392, 16669184, 16670720, 16672256, 16673792, 16675328, 16676864, 16678400, 16680192, 16681728, 16683264, 16684800, 16686336, 16687872, 16689664, 16691200, 16692736, 16694272, 16695808, 16697344, 16698880, 16700416, 16701952, 16703488, 16705024, 16706560, 16708096, 16709632, 16711168, 
16317952, 15924736, 15531520, 15138304, 14745088, 14351872, 13958656, 13565440, 13172224, 12779008, 12385792, 11992576, 11599360, 11206144, 10747392, 10354176, 9960960, 9567744, 9174528, 8715776, 8322560, 7929344, 7536128, 7142912, 6749696, 6356480, 5963264, 5504512, 5111296, 4718080, 4324864, 3931648, 3538432, 3145216, 2752000, 2358784, 1965568, 1572352, 1179136, 720384, 327168, 
65024, 65029, 65035, 65041, 65047, 65053, 65059, 65065, 65071, 65077, 65083, 65089, 65095, 65101, 65107, 65114, 65120, 65126, 65133, 65139, 65145, 65151, 65157, 65163, 65169, 65175, 65181, 65187, 65194, 65200, 65206, 65212, 65218, 65224, 65230, 65236, 65242, 65248, 65255, 65261, 65267, 65273, 65278, 
63742, 62206, 60670, 59134, 57598, 56062, 54526, 52990, 51454, 49918, 48382, 46846, 45310, 43774, 41982, 40190, 38654, 37118, 35582, 34046, 32510, 30974, 29438, 27902, 26366, 24830, 23294, 21502, 19966, 18430, 16894, 15358, 13822, 12286, 10750, 8958, 7422, 5886, 4350, 2814, 1278, 254, 
329214, 723966, 1118718, 1513470, 1908222, 2302974, 2697726, 3092478, 3487230, 3881982, 4276734, 4671486, 5066238, 5592574, 5987326, 6382078, 6776830, 7171582, 7566334, 7961086, 8355838, 8750590, 9145342, 9540094, 9934846, 10329598, 10724350, 11184894, 11579646, 11974398, 12369150, 12763902, 13158654, 13619198, 14013950, 14408702, 14803454, 15198206, 15592958, 15987710, 16382462, 
16777215};
    #endregion
    #region Jet Table
    /// <summary>
    /// Raw Win32 values passed to ColorTable as the "Jet" table.
    /// </summary>
    private static long[] jetTable_win32 = new long[] {
9371648, 10420224, 11468800, 12517376, 13565952, 14614528, 15663104, 16711680,
16715520, 16719616, 16723712, 16727808, 16731904, 16736000, 16740096, 16744192, 16748288, 16752384, 16756480, 16760576, 16764672, 16768768, 16772864, 16776960,
15728399, 14679839, 13631279, 12582719, 11534159, 10485599, 9437039, 8388479, 7339919, 6291359, 5242799,  4194239, 3145679, 2097119, 1048559, 65535,
61439, 57343, 53247, 49151, 45055, 40959, 36863, 32767, 28671, 24575, 20479, 16383, 12287, 8191, 4095, 255,
239, 223, 207, 191, 175, 159, 143, 127
      };
    #endregion
    #region Color Table
    private static IColorTable defaultTable = null;
    /// <summary>
    /// Built once, on first read, from defaultTable_win32, and the same instance is returned after
    /// that; the two extra colors are passed to the ColorTable constructor in 0xRRGGBB form from
    /// GetIntColor.
    /// </summary>
    public static IColorTable DefaultColorTable
    {
      get
      {
        if (defaultTable == null)
        {
          defaultTable = new ColorTable(defaultTable_win32,
            "Default", ColorManager.GetIntColor(Colors.GreenYellow), ColorManager.GetIntColor(Colors.Black));
        }
        return defaultTable;
      }
    }

    private static IColorTable blackWhiteTable = null;
    /// <summary>
    /// Cached like DefaultColorTable; its constructor call passes one extra color rather than two.
    /// </summary>
    public static IColorTable BlackWhiteTable
    {
      get
      {
        if (blackWhiteTable == null)
        {
          blackWhiteTable = new ColorTable(blackWhiteTable_win32, "Grayscale", ColorManager.GetIntColor(Colors.Yellow));
        }
        return blackWhiteTable;
      }
    }

    private static IColorTable asqTable = null;
    /// <summary>
    /// Cached on first read; it is built from asqTable_win32 with LightSkyBlue as the extra color.
    /// </summary>
    public static IColorTable ASQTable
    {
      get
      {
        if (asqTable == null)
        {
          asqTable = new ColorTable(asqTable_win32, "ASQ", ColorManager.GetIntColor(Colors.LightSkyBlue));
        }
        return asqTable;
      }
    }

    private static IColorTable jetTable = null;
    /// <summary>
    /// Cached on first read; it is built from jetTable_win32 with the same extra color as ASQTable.
    /// </summary>
    public static IColorTable JetTable
    {
      get
      {
        if (jetTable == null)
        {
          jetTable = new ColorTable(jetTable_win32, "Jet", ColorManager.GetIntColor(Colors.LightSkyBlue));
        }
        return jetTable;
      }
    }

    private static IList<IColorTable> colorTables = null;
    /// <summary>
    /// On first read, lists the four built-in tables in a fixed order (Default, Grayscale, ASQ,
    /// Jet) and then the PNG tables found on disk. The folder is scanned only once, so files added
    /// later are not picked up until the process restarts.
    /// </summary>
    public static IList<IColorTable> ColorTables
    {
      get
      {
        if (colorTables == null)
        {
          colorTables = new List<IColorTable>();
          colorTables.Add(DefaultColorTable);
          colorTables.Add(BlackWhiteTable);
          colorTables.Add(ASQTable);
          colorTables.Add(JetTable);

          AddFileTables(colorTables);
        }
        return colorTables;
      }
    }

    #endregion                                                                           
    #region Reflex Theme
    private static Color ReflexBackground = Color.FromRgb(195, 205, 203);
    private static Color ReflexCaption = Color.FromRgb(229, 234, 226);
    #endregion

    #region Default Graph Colors

    /// <summary>
    /// Looks up the same "Projector" entry as CompositeGraphColorsDefault, but returns null instead
    /// of throwing when that entry is not defined.
    /// </summary>
    public static GraphColors GraphColorsSpectrogram
    {
      get
      {
        CompositeGraphColors cgtable = TryGetCompositeGraphColors("Projector");
        if (cgtable == null)
          return null;

        return cgtable.GraphColors;
      }
    }

    /// <summary>
    /// Dereferences the result without a null check, so this relies on Map holding a "Projector"
    /// entry.
    /// </summary>
    public static GraphColors GraphColorsDefault
    {
      get { return CompositeGraphColorsDefault.GraphColors; }
    }
    #endregion
    #region Last Used Colors
    private static IDictionary<string, string> compositeGraphColorsLastUsed;
    /// <summary>
    /// Loaded from ConfigDocument on first use; if the read returns null, the field stays null and
    /// the read is tried again on each access.
    /// </summary>
    private static IDictionary<string, string> CompositeGraphColorsLastUsed
    {
      get
      {
        if (compositeGraphColorsLastUsed == null)
        {
          compositeGraphColorsLastUsed = ConfigDocument.ReadLastUsedColors();
        }
        return compositeGraphColorsLastUsed;
      }
    }
    /// <summary>
    /// Resolves in two steps, from group to the stored colors name and then from that name through
    /// Map. Any miss along the way gives CompositeGraphColorsDefault: empty group, no dictionary,
    /// an unknown group, or a stored name that is no longer in Map.
    /// </summary>
    public static CompositeGraphColors GetCompositeGraphColorsLastUsed(string group)
    {
      // default
      if (string.IsNullOrEmpty(group))
        return ColorManager.CompositeGraphColorsDefault;

      // not loaded
      if (CompositeGraphColorsLastUsed == null)
        return ColorManager.CompositeGraphColorsDefault;

      // nothing in there
      if (CompositeGraphColorsLastUsed.Count == 0)
        return ColorManager.CompositeGraphColorsDefault;

      // doesn't have a group/key of this type
      if (!CompositeGraphColorsLastUsed.Keys.Contains(group))
        return ColorManager.CompositeGraphColorsDefault;

      // return the found colors
      CompositeGraphColors colors = ColorManager.TryGetCompositeGraphColors(CompositeGraphColorsLastUsed[group]);

      // default
      if (colors == null)
        return ColorManager.CompositeGraphColorsDefault;

      return colors;
    }

    /// <summary>
    /// Stores only colors.Name, both in the in-memory dictionary and through ConfigDocument, so a
    /// later GetCompositeGraphColorsLastUsed finds it only while Map has an entry with that name.
    /// Nothing is saved when group is empty, colors is null or the dictionary could not be loaded.
    /// </summary>
    public static void SetCompositeGraphColorsLastUsed(string group, CompositeGraphColors colors)
    {
      if (string.IsNullOrEmpty(group))
        return;

      if (colors == null)
        return;

      if (CompositeGraphColorsLastUsed == null)
        return;

      // The branch adds a new group or overwrites an existing one, so each group keeps at most one
      // name.
      if (!CompositeGraphColorsLastUsed.Keys.Contains(group))
      {
        CompositeGraphColorsLastUsed.Add(group, colors.Name);
      }
      else
      {
        CompositeGraphColorsLastUsed[group] = colors.Name;
      }

      ConfigDocument.WriteLastUsedColors(group, colors.Name);
    }
    #endregion

    #region CompositeGraphColors: Accessors

    private static Dictionary<string, CompositeGraphColors> map;
    /// <summary>
    /// Built once from ConfigDocument.CompositeGraphColors and keyed by Name; null entries are
    /// skipped. Dictionary.Add throws when two entries share a name, so the configured names must
    /// be unique.
    /// </summary>
    internal static Dictionary<string, CompositeGraphColors> Map
    {
      get
      {
        if (map == null)
        {
          map = new Dictionary<string, CompositeGraphColors>();

          IEnumerable<CompositeGraphColors> defined = ConfigDocument.CompositeGraphColors;
          if (defined != null)
          {
            foreach (CompositeGraphColors cgtable in defined)
            {
              if (cgtable != null)
                map.Add(cgtable.Name, cgtable);
            }
          }
        }
        return map;
      }
    }

    public static CompositeGraphColors GetCompositeGraphColors(string name)
    {
      return ColorManager.TryGetCompositeGraphColors(name);
    }

    /// <summary>
    /// Returns null for a null or empty name, or for one with no entry in Map; lookups are
    /// case-sensitive, following the dictionary's default comparer.
    /// </summary>
    public static CompositeGraphColors TryGetCompositeGraphColors(string name)
    {
      if (string.IsNullOrEmpty(name))
        return null;

      if (!Map.Keys.Contains(name))
        return null;

      return Map[name];
    }

    /// <summary>
    /// A new lookup runs on each read; the result is null when no "Projector" entry exists.
    /// </summary>
    public static CompositeGraphColors CompositeGraphColorsDefault
    {
      get { return ColorManager.TryGetCompositeGraphColors("Projector"); }
    }
    #endregion
    #region From Files
    /// <summary>
    /// Looks only at *.png files directly inside the "Contour Color Tables" folder under the
    /// application base directory, not in subfolders. Files that ColorTable.CreateFromFile rejects
    /// with null are skipped, and the return value counts the tables actually added.
    /// Directory.GetFiles does not promise any order, so the order of the added tables can vary.
    /// </summary>
    private static int AddFileTables(IList<IColorTable> list)
    {
      if (list == null)
        return 0;

      // assembly directory

      string path = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Contour Color Tables");

      if (!Directory.Exists(path))
        return 0;

      // all the file names

      string[] paths = Directory.GetFiles(path, "*.png");

      if (paths.Length == 0)
        return 0;

      // color table for each 
      int count = 0;

      foreach (string filePath in paths)
      {
        IColorTable tbl = ColorTable.CreateFromFile(filePath);
        if (tbl != null)
        {
          list.Add(tbl);
          count++;
        }
      }

      // return the counter
      return count;
    }
    #endregion

  }
}
