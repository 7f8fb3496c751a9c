/*
 * Supplies the application-level WPF routed commands as static properties, each backed by a
 * private field that starts null and is filled with a new RoutedCommand on first read. Later reads
 * return that same object. As a result, a CommandBinding registered against a property and a
 * control whose Command points at it refer to one instance, which is what routed command matching
 * compares. Each command carries only a name and the owner type Commands. What it does is decided
 * by whichever element binds a handler to it.
 */
using System.Windows;
using System.Windows.Input;

namespace PRIROLOR.Platform.Presentation.Contour {
	/// <summary>
	/// Holds no state other than the cached command fields, so nothing needs setting up before the
	/// first property read, and the order in which properties are read does not matter.
	/// </summary>
	public static class Commands {

		#region Application commands
		// Application level commands

		// These are each simple Command objects defined once for static use throughout the application.
		// They are built as the property is accessed.
		private static RoutedCommand toggleCursor;
		/// <summary>
		/// The ??= assigns only while the field is null, so the first read builds the command and
		/// every later read returns the stored one. The name string repeats the property name, so
		/// renaming one should keep the other in step.
		/// </summary>
		public static RoutedCommand ToggleCursor =>
			toggleCursor ??= new RoutedCommand("ToggleCursor", typeof(Commands));

		/// <summary>
		/// Like every backing field here, this stays null until its property is first read, so code
		/// in this class should go through the property rather than the field.
		/// </summary>
		private static RoutedCommand showProperties;
		public static RoutedCommand ShowProperties =>
			showProperties ??= new RoutedCommand("ShowProperties", typeof(Commands));

		private static RoutedCommand transpose;
		public static RoutedCommand Transpose =>
			transpose ??= new RoutedCommand("Transpose", typeof(Commands));

		private static RoutedCommand selectColorTable;
		public static RoutedCommand SelectColorTable =>
			selectColorTable ??= new RoutedCommand("SelectColorTable", typeof(Commands));

		private static RoutedCommand selectGraphColor;
		public static RoutedCommand SelectGraphColor =>
			selectGraphColor ??= new RoutedCommand("SelectGraphColor", typeof(Commands));

		private static RoutedCommand selectComplexMode;
		public static RoutedCommand SelectComplexMode =>
			selectComplexMode ??= new RoutedCommand("SelectComplexMode", typeof(Commands));

		private static RoutedCommand toggleDoubleLineThickness;
		public static RoutedCommand ToggleDoubleLineThickness =>
			toggleDoubleLineThickness ??= new RoutedCommand("ToggleDoubleLineThickness", typeof(Commands));

		/// <summary>
		/// LinAxisX, LogAxisX and OctAxisX are three distinct command objects with different names,
		/// so a control that handles all three must bind a handler to each one separately.
		/// </summary>
		private static RoutedCommand linAxisX;
		public static RoutedCommand LinAxisX =>
			linAxisX ??= new RoutedCommand("LinAxisX", typeof(Commands));

		private static RoutedCommand logAxisX;
		public static RoutedCommand LogAxisX =>
			logAxisX ??= new RoutedCommand("LogAxisX", typeof(Commands));

		private static RoutedCommand octAxisX;
		public static RoutedCommand OctAxisX =>
			octAxisX ??= new RoutedCommand("OctAxisX", typeof(Commands));

		/// <summary>
		/// The Y set has LinAxisY, LogAxisY and DecibelAxisY and no Oct counterpart, so X and Y
		/// axis commands do not pair up one to one.
		/// </summary>
		private static RoutedCommand linAxisY;
		public static RoutedCommand LinAxisY =>
			linAxisY ??= new RoutedCommand("LinAxisY", typeof(Commands));

		private static RoutedCommand logAxisY;
		public static RoutedCommand LogAxisY =>
			logAxisY ??= new RoutedCommand("LogAxisY", typeof(Commands));

		private static RoutedCommand decibelAxisY;
		public static RoutedCommand DecibelAxisY =>
			decibelAxisY ??= new RoutedCommand("DecibelAxisY", typeof(Commands));

		private static RoutedCommand toggleCursorsEnabled;
		public static RoutedCommand ToggleCursorsEnabled =>
			toggleCursorsEnabled ??= new RoutedCommand("ToggleCursorsEnabled", typeof(Commands));

		private static RoutedCommand toggleDynamicCompression;
		public static RoutedCommand ToggleDynamicCompression =>
			toggleDynamicCompression ??= new RoutedCommand("ToggleDynamicCompression", typeof(Commands));

		private static RoutedCommand toggleReverseAxisX;
		public static RoutedCommand ToggleReverseAxisX =>
			toggleReverseAxisX ??= new RoutedCommand("ToggleReverseAxisX", typeof(Commands));

		private static RoutedCommand toggleReadoutEnabled;
		public static RoutedCommand ToggleReadoutEnabled =>
			toggleReadoutEnabled ??= new RoutedCommand("ToggleReadoutEnabled", typeof(Commands));

		private static RoutedCommand toggleReadoutVisible;
		public static RoutedCommand ToggleReadoutVisible =>
			toggleReadoutVisible ??= new RoutedCommand("ToggleReadoutVisible", typeof(Commands));

		private static RoutedCommand toggleLegendsEnabled;
		public static RoutedCommand ToggleLegendsEnabled =>
			toggleLegendsEnabled ??= new RoutedCommand("ToggleLegendsEnabled", typeof(Commands));

		/// <summary>
		/// GeneralCancel sits among the readout and legend commands but is created the same way as
		/// the rest; its place in the list has no effect on behaviour.
		/// </summary>
		private static RoutedCommand generalCancel;
		public static RoutedCommand GeneralCancel =>
			generalCancel ??= new RoutedCommand("GeneralCancel", typeof(Commands));

		private static RoutedCommand toggleLegendsVisible;
		public static RoutedCommand ToggleLegendsVisible =>
			toggleLegendsVisible ??= new RoutedCommand("ToggleLegendsVisible", typeof(Commands));

		private static RoutedCommand selectRenderStyle;
		public static RoutedCommand SelectRenderStyle =>
			selectRenderStyle ??= new RoutedCommand("SelectRenderStyle", typeof(Commands));

		private static RoutedCommand highQualityBitmapScaling;
		public static RoutedCommand HighQualityBitmapScaling =>
			highQualityBitmapScaling ??= new RoutedCommand("HighQualityBitmapScaling", typeof(Commands));

		private static RoutedCommand selectLegend;
		public static RoutedCommand SelectLegend =>
			selectLegend ??= new RoutedCommand("SelectLegend", typeof(Commands));

		private static RoutedCommand toggleLegend;
		public static RoutedCommand ToggleLegend =>
			toggleLegend ??= new RoutedCommand("ToggleLegend", typeof(Commands));

		private static RoutedCommand copyLegend;
		public static RoutedCommand CopyLegend =>
			copyLegend ??= new RoutedCommand("CopyLegend", typeof(Commands));

		private static RoutedCommand pasteLegend;
		public static RoutedCommand PasteLegend =>
			pasteLegend ??= new RoutedCommand("PasteLegend", typeof(Commands));

		private static RoutedCommand deleteLegend;
		public static RoutedCommand DeleteLegend =>
			deleteLegend ??= new RoutedCommand("DeleteLegend", typeof(Commands));

		private static RoutedCommand selectReadoutItem;
		public static RoutedCommand SelectReadoutItem =>
			selectReadoutItem ??= new RoutedCommand("SelectReadoutItem", typeof(Commands));

		private static RoutedCommand toggleReadoutItem;
		public static RoutedCommand ToggleReadoutItem =>
			toggleReadoutItem ??= new RoutedCommand("ToggleReadoutItem", typeof(Commands));

		/// <summary>
		/// ClipModeFull, ClipModeClip and ClipModeWhite are separate commands; treating them as one
		/// choice of mode, if wanted, is left to the handlers that bind them.
		/// </summary>
		private static RoutedCommand clipModeFull;
		public static RoutedCommand ClipModeFull =>
			clipModeFull ??= new RoutedCommand("ClipModeFull", typeof(Commands));

		private static RoutedCommand clipModeClip;
		public static RoutedCommand ClipModeClip =>
			clipModeClip ??= new RoutedCommand("ClipModeClip", typeof(Commands));

		private static RoutedCommand clipModeWhite;
		public static RoutedCommand ClipModeWhite =>
			clipModeWhite ??= new RoutedCommand("ClipModeWhite", typeof(Commands));

		private static RoutedCommand inverseColorTable;
		public static RoutedCommand InverseColorTable =>
			inverseColorTable ??= new RoutedCommand("InverseColorTable", typeof(Commands));

		/// <summary>
		/// The blank line before the property is only layout; ShowBig and ShowAll are built lazily
		/// like the others.
		/// </summary>
		private static RoutedCommand showBig;

		public static RoutedCommand ShowBig =>
			showBig ??= new RoutedCommand("ShowBig", typeof(Commands));

		private static RoutedCommand showAll;

		public static RoutedCommand ShowAll =>
			showAll ??= new RoutedCommand("ShowAll", typeof(Commands));
		#endregion

	}
}
