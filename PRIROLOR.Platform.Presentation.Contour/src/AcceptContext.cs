using System.Globalization;

namespace PRIROLOR.Platform.Presentation.Contour
{
	// Purpose: This delegate is called at the conclusion of all graph operations. The purpose is to update a numeric GUI display
	// that displays the value of the cursor, when a cursor interactive operation has concluded.
	public delegate void AcceptContext(
		string text,	// The application passes a string which is used to populate the lcd display portion of the GUI.
		// The string represents a numeric value, ex "1.00", so that the user views a digital readout of the cursor coordinate.
		object userObject,
		CultureInfo cultureInfo,
		bool validContext,
		bool acceptContext);
}
