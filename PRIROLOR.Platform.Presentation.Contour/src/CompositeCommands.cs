using System.Windows;
using System.Windows.Input;

namespace PRIROLOR.Platform.Presentation.Contour {
	/// <summary>
	/// Commands here are routed through a composite command to children in the tree. They still use
	/// typeof(Commands) as owner, so their names must not clash with names in Commands.
	/// </summary>
	public static class CompositeCommands {

		// These are the command that can only be executed via a CompositeCommand
		// where the command relates to a child or childs of a child in the tree.
		// They are built as the property is accessed.
		private static RoutedCommand copyAsPicture;
		public static RoutedCommand CopyAsPicture =>
			copyAsPicture ??= new RoutedCommand("CopyAsPicture", typeof(Commands));

		private static RoutedCommand copyAsXml;
		public static RoutedCommand CopyAsXml =>
			copyAsXml ??= new RoutedCommand("CopyAsXml", typeof(Commands));

		private static RoutedCommand pasteFromXml;
		public static RoutedCommand PasteFromXml =>
			pasteFromXml ??= new RoutedCommand("PasteFromXml", typeof(Commands));

		private static RoutedCommand toggleDebugTrace;
		public static RoutedCommand ToggleDebugTrace =>
			toggleDebugTrace ??= new RoutedCommand("ToggleDebugTrace", typeof(Commands));

		private static RoutedCommand demoTrace;
		public static RoutedCommand DemoTrace =>
			demoTrace ??= new RoutedCommand("DemoTrace", typeof(Commands));

		private static RoutedCommand demoTraceMulti;
		public static RoutedCommand DemoTraceMulti =>
			demoTraceMulti ??= new RoutedCommand("DemoTraceMulti", typeof(Commands));

		private static RoutedCommand garbageCollectNow;
		public static RoutedCommand GarbageCollectNow =>
			garbageCollectNow ??= new RoutedCommand("GarbageCollectNow", typeof(Commands));

		private static RoutedCommand toggleInstanceCounting;
		public static RoutedCommand ToggleInstanceCounting =>
			toggleInstanceCounting ??= new RoutedCommand("ToggleInstanceCounting", typeof(Commands));

		private static RoutedCommand updateData;
		public static RoutedCommand UpdateData =>
			updateData ??= new RoutedCommand("UpdateData", typeof(Commands));

		private static RoutedCommand toggleHardwareAcc;
		public static RoutedCommand ToggleHardwareAcc =>
			toggleHardwareAcc ??= new RoutedCommand("ToggleHardwareAcc", typeof(Commands));

		private static RoutedCommand useMem;
		public static RoutedCommand UseMem =>
			useMem ??= new RoutedCommand("UseMem", typeof(Commands));

		private static RoutedCommand toggleAutomation;
		public static RoutedCommand ToggleAutomation =>
			toggleAutomation ??= new RoutedCommand("ToggleAutomation", typeof(Commands));

		private static RoutedCommand toggleTransform;
		public static RoutedCommand ToggleTransform =>
			toggleTransform ??= new RoutedCommand("ToggleTransform", typeof(Commands));
		private static RoutedCommand toggleFreeze;
		public static RoutedCommand ToggleFreeze =>
			toggleFreeze ??= new RoutedCommand("ToggleFreeze", typeof(Commands));

		private static RoutedCommand addMarker;
		public static RoutedCommand AddMarker =>
			addMarker ??= new RoutedCommand("AddMarker", typeof(Commands));

		private static RoutedCommand clearMarkers;
		public static RoutedCommand ClearMarkers =>
			clearMarkers ??= new RoutedCommand("ClearMarkers", typeof(Commands));

		// A global command (key) that enables automation. Not exposed publicly.
		private static RoutedCommand enableAutomation;
		/// <summary>
		/// Private, so the only binding for it is the one SetGlobalAutomation adds; outside code
		/// cannot invoke or rebind it directly.
		/// </summary>
		private static RoutedCommand EnableAutomation =>
			enableAutomation ??= new RoutedCommand("EnableAutomation", typeof(Commands));

		private static RoutedCommand copyAutomationStatus;
		public static RoutedCommand CopyAutomationStatus =>
			copyAutomationStatus ??= new RoutedCommand("CopyAutomationStatus", typeof(Commands));

		// A command that is always enabled. Uses no state and is supplied to many command bindings.
		public static void CanExecuteAlways(object sender, CanExecuteRoutedEventArgs e) {
			e.CanExecute = true;
			e.Handled = true; // Otherwise reverts to the application defaults.
		}
		// Adds the automation command binding and its key to an element. Returns false if it didn't.
		public static bool SetGlobalAutomation(UIElement element) {
			if (element == null)
				return false;
			// Each call adds another binding and key binding. Calling it twice on the same element
			// gives duplicates, though both run the same handler.
			element.CommandBindings.Add(new CommandBinding(EnableAutomation,
				new ExecutedRoutedEventHandler(EnableAutomationCommandExecuted),
				new CanExecuteRoutedEventHandler(CanExecuteAlways)));
			// The Scroll Lock key triggers the command through this binding; no menu or public
			// command exposes it.
			element.InputBindings.Add(new KeyBinding(EnableAutomation, new KeyGesture(Key.Scroll)));
			return true;
		}
		public static void CopyAutomationStatusCommandExecuted(object sender, ExecutedRoutedEventArgs e) {
			// The cast gives null when the sender is not a UIElement, and StatusToClipboard
			// receives that null as it is.
			AutomationSettings.StatusToClipboard(sender as UIElement);
			e.Handled = true;
		}

		private static void EnableAutomationCommandExecuted(object sender, ExecutedRoutedEventArgs e) {
			// Never returns to disabled state once enabled.
			AutomationSettings.IsEnabled = true;
			e.Handled = true;
		}
	}
}
