/*
 * Maps between integer bin indices on a plot axis and float axis values, and saves axis
 * definitions to an XML element and reads them back. DataAxis forwards each public query (center,
 * lower and upper value, index lookup, minimum, maximum, clone) to a protected hook that each
 * subclass implements. IndexDataAxis uses the index itself, LinearDataAxis a start plus a fixed
 * step, OctaveDataAxis logarithmic octave or fractional-octave bands, TableDataAxis an explicit
 * array of values, and TimeDataAxis a linear axis paired with an absolute start time. Saving
 * collects attributes through the overridable AttachXmlAttributes chain plus optional Base64 data.
 * CreateFromXml picks the subclass from the "type" attribute and hands the parsed attributes to
 * that subclass's internal constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace PRIROLOR.Platform.Presentation.Contour {
	#region DataAxis

	#region Public

	/// <summary>
	/// Each public query calls one protected hook, so subclasses change behaviour only by
	/// overriding those hooks and the two XML helpers.
	/// </summary>
	public abstract class DataAxis : IDataAxis, IXmlPersist {
		#region Abstract

		protected abstract float OnGetCenterValue(int index);
		protected abstract float OnGetLowerValue(int index);
		protected abstract float OnGetUpperValue(int index);
		protected abstract int OnGetIndexOf(float value);
		protected abstract float GetMinimum();
		protected abstract float GetMaximum();
		protected abstract object OnClone();

		#endregion Abstract

		#region Unit

		/// <summary>
		/// Starts as an empty string, but the public constructor can store null;
		/// AttachXmlAttributes writes a null unit as an empty string.
		/// </summary>
		readonly string unit = string.Empty;

		#endregion Unit

		#region Constructor

		public DataAxis() { }
		public DataAxis(string unit) {
			this.unit = unit;
		}
		/// <summary>
		/// Used when reading XML; it reads only the "unit" attribute and keeps the empty default
		/// when that attribute is missing. Subclass constructors wrap the same attribute sequence
		/// again to read their own keys.
		/// </summary>
		internal DataAxis(IEnumerable<Attribute> attributes) {
			var attributeCollection = new AttributeCollection(attributes);
			string value;
			if (attributeCollection.TryParse("unit", out value)) {
				this.unit = value;
			}
		}

		#endregion Constructor

		#region Properties

		public string Name => this.GetName();
		public string Unit => this.unit;

		#endregion Properties

		#region Indexers

		public float GetCenterValue(int index) {
			return this.OnGetCenterValue(index);
		}
		public float GetLowerValue(int index) {
			return this.OnGetLowerValue(index);
		}
		public float GetUpperValue(int index) {
			return this.OnGetUpperValue(index);
		}

		#endregion Indexers

		#region public int IndexOf(float value) => 

		public int GetIndexOf(float value) {
			return this.OnGetIndexOf(value);
		}

		#endregion public int IndexOf(float value) => 

		#region public float Minimum => 

		public float Minimum {
			get { return this.GetMinimum(); }
		}

		#endregion public float Minimum => 

		#region public float Maximum => 

		public float Maximum {
			get { return this.GetMaximum(); }
		}

		#endregion public float Maximum => 

		#region public object Clone()

		public object Clone() {
			return this.OnClone();
		}

		#endregion public object Clone()

		#region public string ToXml() => 

		/// <summary>
		/// Writes an element named by XmlElementName and adds each non-empty attribute from the
		/// AttachXmlAttributes chain. Only when GetXmlAxisData returns true does it also add a
		/// CDATA section holding the axis values as a Base64 string, which CreateFromXml reads
		/// back.
		/// </summary>
		string IXmlPersist.ToXml() {
			var xmlElement = new System.Xml.Linq.XElement(XmlElementName);
			var list = new List<Attribute>();
			this.AttachXmlAttributes(list);
			foreach (Attribute attribute in list.Where(x => !x.IsEmpty)) {
				xmlElement.Add(attribute.ToXAttribute());
			}
			float[] data;
			if (this.GetXmlAxisData(out data)) {
				xmlElement.Add(new System.Xml.Linq.XCData(BytesEncoder.ToBase64String(data)));
			}
			return xmlElement.ToString();
		}

		/// <summary>
		/// Returns null when the element name differs from XmlElementName, when the element has no
		/// attributes, when there is no "type" attribute, or when the type is not one of the four
		/// names in the switch. Only TableDataAxis reads the element content; the other axes are
		/// rebuilt from attributes alone.
		/// </summary>
		public static IDataAxis CreateFromXml(string xml) {
			string content, elementName;
			AttributeCollection attributeCollection = AttributeCollection.Create(xml, out content, out elementName);
			if (!XmlElementName.Equals(elementName)) {
				return null;
			}
			if (!attributeCollection.Any()) {
				return null;
			}
			string typeName;
			if (!attributeCollection.TryParse("type", out typeName)) {
				return null;
			}
			switch (typeName) {
				case "LinearDataAxis":
					return new LinearDataAxis(attributeCollection);
				case "OctaveDataAxis":
					return new OctaveDataAxis(attributeCollection);
				case "IndexDataAxis":
					return new IndexDataAxis(attributeCollection);
				case "TableDataAxis":
					break;
				default:
					return null;
			}
			// If no Base64 payload is found, the table stays null and the axis returns NaN for
			// every center, minimum and maximum and -1 for every index lookup.
			float[] table = null;
			string str;
			if (BytesEncoder.FindBase64String(content, out str)) {
				table = BytesEncoder.FromBase64String(str);
			}
			return new TableDataAxis(table, attributeCollection);
		}

		#endregion public string ToXml() => 

		#region Helper

		/// <summary>
		/// Name defaults to the runtime class name, for example "LinearDataAxis".
		/// </summary>
		protected virtual string GetName() {
			return this.GetType().Name;
		}

		/// <summary>
		/// Overrides call this first, so "type" and "unit" come before their own keys; every key
		/// written here must be read back by the matching internal constructor.
		/// </summary>
		protected virtual void AttachXmlAttributes(IList<Attribute> list) {
			list.Add(Attribute.Create("type", this.GetType()));
			list.Add(Attribute.Create("unit", this.unit??string.Empty));
		}
		/// <summary>
		/// By default there is no bulk data, so ToXml adds no CDATA section; TableDataAxis
		/// overrides this.
		/// </summary>
		protected virtual bool GetXmlAxisData(out float[] data) {
			data = null;
			return false;
		}

		/// <summary>
		/// Public mutable static shared by ToXml and CreateFromXml; changing it changes both the
		/// element name that is written and the one that is accepted on read.
		/// </summary>
		public static string XmlElementName = "DataAxis";

		#endregion Helper
	}

	#endregion Public

	#region Index

	/// <summary>
	/// Axis whose value equals the bin index, from 0 to length - 1, with each bin reaching half a
	/// unit to either side.
	/// </summary>
	public class IndexDataAxis : DataAxis {
		#region Fields

		readonly int length;

		#endregion Fields

		#region Constructor

		public IndexDataAxis(int length) {
			this.length = length;
		}
		internal IndexDataAxis(IEnumerable<Attribute> attributes)
			: base(attributes) {
			var attributeCollection = new AttributeCollection(attributes);
			int intValue;
			if (attributeCollection.TryParse("length", out intValue)) {
				this.length = intValue;
			}
		}

		#endregion Constructor

		#region Maps

		/// <summary>
		/// Clamps out-of-range indices to the nearest end instead of returning NaN: with length 4,
		/// index 7 gives 3 and index -2 gives 0.
		/// </summary>
		protected override float OnGetCenterValue(int index) {
			if (index > this.length - 1) {
				return this.length - 1;
			}
			if (index < 0) {
				return 0;
			}
			return index;
		}

		/// <summary>
		/// Clamps the index the same way, then subtracts half a bin, so index 0 gives -0.5 and,
		/// with length 4, any index past the end gives 2.5.
		/// </summary>
		protected override float OnGetLowerValue(int index) {
			if (index > this.length - 1) {
				index = this.length - 1;
			}
			if (index < 0) {
				index = 0;
			}
			return index - 0.5f;
		}

		protected override float OnGetUpperValue(int index) {
			if (index > this.length - 1) {
				index = this.length - 1;
			}
			if (index < 0) {
				index = 0;
			}
			return index + 0.5f;
		}

		/// <summary>
		/// Truncates toward zero and does not clamp to the axis range: 2.7 gives 2, -0.7 gives 0,
		/// and 10.0 gives 10 even when length is 4.
		/// </summary>
		protected override int OnGetIndexOf(float value) {
			return (int)value;
		}
		#endregion Maps

		#region Properties

		protected override float GetMinimum() {
			return 0;
		}

		/// <summary>
		/// With length 0 this gives -1, which is below the minimum of 0.
		/// </summary>
		protected override float GetMaximum() {
			return this.length - 1;
		}

		#endregion Properties

		#region Clone
		protected override object OnClone() {
			return new IndexDataAxis(this.length);
		}
		#endregion Clone

		#region Helper

		protected override void AttachXmlAttributes(IList<Attribute> list) {
			base.AttachXmlAttributes(list);
			list.Add(Attribute.Create("length", this.length));
		}

		#endregion Helper
	}

	#endregion Index

	#region Linear

	/// <summary>
	/// Evenly spaced axis: bin i is centred at start + i * step and reaches half a step to either
	/// side.
	/// </summary>
	public class LinearDataAxis : DataAxis {
		#region Fields

		/// <summary>
		/// NaN until set, so an axis read from XML without "start" or "step" attributes yields NaN
		/// values throughout.
		/// </summary>
		readonly float start = float.NaN;
		readonly float step = float.NaN;
		readonly int length;

		#endregion Fields

		#region Constructor

		public LinearDataAxis(float start, float step, int length, string unit = null)
			: base(unit) {
			this.start = start;
			this.step = step;
			this.length = length;
		}

		/// <summary>
		/// Narrows both doubles to float before delegating, so any precision beyond float is lost.
		/// </summary>
		public LinearDataAxis(double start, double step, int length, string unit = null)
			: this((float)start, (float)step, length, unit) {
		}

		internal LinearDataAxis(IEnumerable<Attribute> attributes)
			: base(attributes) {
			var attributeCollection = new AttributeCollection(attributes);
			float floatValue;
			if (attributeCollection.TryParse("start", out floatValue)) {
				this.start = floatValue;
			}
			if (attributeCollection.TryParse("step", out floatValue)) {
				this.step = floatValue;
			}
			int intValue;
			if (attributeCollection.TryParse("length", out intValue)) {
				this.length = intValue;
			}
		}

		#endregion Constructor

		#region Properties

		public float Start => this.start;

		public float Step => this.step;

		public int Length => this.length;

		#endregion Properties

		#region Mappers

		/// <summary>
		/// Negative indices give NaN, but there is no upper bound, so indices at or past Length
		/// still extrapolate. Example: start 10, step 2, index 3 gives 16.
		/// </summary>
		protected override float OnGetCenterValue(int index) {
			if (index >= 0) {
				return this.start + index * this.step;
			}
			return float.NaN;
		}

		/// <summary>
		/// Bin edges lie half a step from the center: with start 10 and step 2, index 3 spans 15 to
		/// 17. A negative step makes the lower value larger than the upper one.
		/// </summary>
		protected override float OnGetLowerValue(int index) {
			return this.OnGetCenterValue(index) - this.step / 2;
		}

		protected override float OnGetUpperValue(int index) {
			return this.OnGetCenterValue(index) + this.step / 2;
		}

		/// <summary>
		/// Inverse of OnGetCenterValue, rounded to the nearest bin and not clamped to 0..Length-1.
		/// Math.Round rounds halves to even, so with start 10 and step 2 the value 13 (1.5) gives 2
		/// and the value 15 (2.5) also gives 2.
		/// </summary>
		protected override int OnGetIndexOf(float value) {
			return (int)Math.Round((value - this.start) / this.step);
		}

		protected override object OnClone() {
			return new LinearDataAxis(start, step, length, this.Unit);
		}
		#endregion Mappers

		#region Properties

		protected override float GetMinimum() {
			return this.start;
		}

		/// <summary>
		/// Center of the last bin: start 10, step 2 and length 5 give 18. With length 0 it asks for
		/// index -1 and so returns NaN.
		/// </summary>
		protected override float GetMaximum() {
			return this.GetCenterValue(this.length - 1);
		}

		#endregion Properties

		#region Helper

		protected override void AttachXmlAttributes(IList<Attribute> list) {
			base.AttachXmlAttributes(list);
			list.Add(Attribute.Create("start", this.start));
			list.Add(Attribute.Create("step", this.step));
			list.Add(Attribute.Create("length", this.length));
		}

		#endregion Helper
	}

	#endregion Linear

	#region Octave

	/// <summary>
	/// Logarithmic axis of whole-octave bands (fractions 1) or fractional-octave bands, where band
	/// number k is centred near 10^(0.3 * k / fractions). Bin index i maps to band number firstBand
	/// + i.
	/// </summary>
	public class OctaveDataAxis : DataAxis {
		#region ISO frequencies

		/// <summary>
		/// Nominal whole-octave centers; the entry at position 10 belongs to band number 0, so band
		/// k reads ISO_1[k + 10] for k from -10 to 17.
		/// </summary>
		static float[] ISO_1 = new[] {
			  0.001f,
			  0.002f,
			  0.004f,
			  0.008f,
			  0.0160f,
			  0.0315f,
			  0.063f,
			  0.125f,
			  0.25f,
			  0.5f,
			  1f,
			  2f,
			  4f,
			  8f,
			  16f,
			  31.5f,
			  63f,
			  125f,
			  250f,
			  500f,
			  1000f,
			  2000f,
			  4000f,
			  8000f,
			  16000f,
			  31500f,
			  63000f,
			  125000f
		};

		/// <summary>
		/// Nominal third-octave centers; the entry at position 21 belongs to band number 0, so band
		/// k reads ISO_3[k + 21] for k from -21 to 52.
		/// </summary>
		static float[] ISO_3 = new[] {
			  0.008f,
			  0.01f,
			  0.0125f,
			  0.016f,
			  0.02f,
			  0.025f,
			  0.0315f,
			  0.04f,
			  0.05f,
			  0.063f,
			  0.08f,
			  0.1f,
			  0.125f,
			  0.16f,
			  0.2f,
			  0.25f,
			  0.315f,
			  0.4f,
			  0.5f,
			  0.63f,
			  0.8f,
			  1f,
			  1.25f,
			  1.6f,
			  2f,
			  2.5f,
			  3.15f,
			  4f,
			  5f,
			  6.3f,
			  8f,
			  10f,
			  12.5f,
			  16f,
			  20f,
			  25f,
			  31.5f,
			  40f,
			  50f,
			  63f,
			  80f,
			  100f,
			  125f,
			  160f,
			  200f,
			  250f,
			  315f,
			  400f,
			  500f,
			  630f,
			  800f,
			  1000f,
			  1250f,
			  1600f,
			  2000f,
			  2500f,
			  3150f,
			  4000f,
			  5000f,
			  6300f,
			  8000f,
			  10000f,
			  12500f,
			  16000f,
			  20000f,
			  25000f,
			  31500f,
			  40000f,
			  50000f,
			  63000f,
			  80000f,
			  100000f,
			  125000f,
			  160000f
		};

		#endregion ISO frequencies

		#region Fields

		/// <summary>
		/// Bands per octave. Only 1 and 3 use the nominal tables; any other value uses the power
		/// formula with bands shifted by half.
		/// </summary>
		readonly int numberOfOctaveFractions;
		readonly int firstBand;
		readonly int length;

		#endregion Fields

		#region Constructors

		public OctaveDataAxis(int numberOfOctaveFractions, int firstBand, int length, string unit = "Hz")
			: base(unit) {
			this.numberOfOctaveFractions = numberOfOctaveFractions;
			this.firstBand = firstBand;
			this.length = length;
		}

		/// <summary>
		/// Finds the bands that contain start and stop through GetISOBandIndexOf. If start falls in
		/// no band, firstBand stays 0, and if stop falls in no band, length stays 0; unlike Create,
		/// this constructor never rejects its input.
		/// </summary>
		public OctaveDataAxis(int numberOfOctaveFractions, float start, float stop, string unit = "Hz")
			: base(unit) {
			this.numberOfOctaveFractions = numberOfOctaveFractions;
			int indexOfStart;
			if (GetISOBandIndexOf(numberOfOctaveFractions, start, out indexOfStart)) {
				this.firstBand = indexOfStart;
			}
			int indexOfStop;
			if (GetISOBandIndexOf(numberOfOctaveFractions, stop, out indexOfStop)) {
				this.length = indexOfStop - this.firstBand + 1;
			}
		}

		/// <summary>
		/// A missing "firstBand", "length" or "fractions" attribute leaves that field at 0.
		/// </summary>
		internal OctaveDataAxis(IEnumerable<Attribute> attributes)
			: base(attributes) {
			var attributeCollection = new AttributeCollection(attributes);
			int intValue;
			if (attributeCollection.TryParse("firstBand", out intValue)) {
				this.firstBand = intValue;
			}
			if (attributeCollection.TryParse("length", out intValue)) {
				this.length = intValue;
			}
			if (attributeCollection.TryParse("fractions", out intValue)) {
				this.numberOfOctaveFractions = intValue;
			}
		}

		#endregion Constructors

		#region Properties

		public int Length => this.length;

		public int FirstBand => this.firstBand;

		public int NumberOfOctaveFractions => this.numberOfOctaveFractions;

		#endregion Properties

		#region Meta data

		/// <summary>
		/// Returns NaN outside 0..length-1, then adds firstBand. For 1 and 3 fractions inside the
		/// table range it returns the nominal value, for example fractions 3 and band 10 give
		/// ISO_3[31], which is 10. Other bands use 10^(0.3 * k / fractions). For fractions other
		/// than 1 or 3 the band number is raised by half so the center falls between that band's
		/// edges, for example fractions 6 and band 0 give 10^0.025, about 1.059.
		/// </summary>
		protected override float OnGetCenterValue(int index) {
			if (index < 0) {
				return float.NaN;
			}
			if (index >= this.length) {
				return float.NaN;
			}
			index += this.firstBand;
			if (this.numberOfOctaveFractions == 1 && index >= -10 && index <= ISO_1.Length - 11) {
				return ISO_1[index + 10];
			}
			if (this.numberOfOctaveFractions == 3 && index >= -21 && index <= ISO_3.Length - 22) {
				return ISO_3[index + 21];
			}
			float value = index;
			if (this.numberOfOctaveFractions != 1 && this.numberOfOctaveFractions != 3) {
				value += 0.5f;
			}
			return (float)Math.Pow(10, 0.3 / this.numberOfOctaveFractions * (value));
		}

		/// <summary>
		/// For 1 and 3 fractions the edge lies half a band below the band number, so fractions 3
		/// and band 10 give 10^0.95, about 8.91. For other fractions the band number itself is the
		/// lower edge, which matches the half-band shift in OnGetCenterValue.
		/// </summary>
		protected override float OnGetLowerValue(int index) {
			if (index < 0) {
				return float.NaN;
			}
			if (index >= this.length) {
				return float.NaN;
			}
			float value = index + this.firstBand;
			if (this.numberOfOctaveFractions == 1 || this.numberOfOctaveFractions == 3) {
				value -= 0.5f;
			}
			return (float)Math.Pow(10, 0.3 / this.numberOfOctaveFractions * (value));
		}

		/// <summary>
		/// Mirrors OnGetLowerValue: half a band up for 1 and 3 fractions (fractions 3 and band 10
		/// give about 11.22) and a whole band up otherwise, so neighbouring bins share an edge.
		/// </summary>
		protected override float OnGetUpperValue(int index) {
			if (index < 0) {
				return float.NaN;
			}
			if (index >= this.length) {
				return float.NaN;
			}
			float value = index + this.firstBand;
			if (this.numberOfOctaveFractions == 1 || this.numberOfOctaveFractions == 3) {
				value += 0.5f;
			}
			else {
				value++;
			}
			return (float)Math.Pow(10, 0.3 / this.numberOfOctaveFractions * (value));
		}
		#endregion Meta data

		#region public int IndexOf(float value) => 

		/// <summary>
		/// Scans the bins in order, using the exact edges rather than the nominal centers. A value
		/// on a shared edge matches the lower bin first, and -1 means the value lies outside every
		/// bin.
		/// </summary>
		protected override int OnGetIndexOf(float value) {
			for (int index = 0; index < this.Length; index++) {
				float lower = this.GetLowerValue(index);
				float upper = this.GetUpperValue(index);
				if (value >= lower && value <= upper) {
					return index;
				}
			}
			return -1;
		}

		#endregion public int IndexOf(float value) => 

		#region Clone

		protected override object OnClone() {
			return new OctaveDataAxis(this.numberOfOctaveFractions, this.firstBand, this.length, this.Unit);
		}

		#endregion Clone

		#region Properties

		/// <summary>
		/// Minimum and maximum are the first and last bin centers, so with length 0 both are NaN.
		/// </summary>
		protected override float GetMinimum() {
			return this.GetCenterValue(0);
		}

		protected override float GetMaximum() {
			return this.GetCenterValue(this.Length - 1);
		}

		#endregion Properties

		#region Helper

		protected override void AttachXmlAttributes(IList<Attribute> list) {
			base.AttachXmlAttributes(list);
			list.Add(Attribute.Create("firstBand", this.firstBand));
			list.Add(Attribute.Create("length", this.length));
			list.Add(Attribute.Create("fractions", this.numberOfOctaveFractions));
		}

		#endregion Helper

		#region Factories

		/// <summary>
		/// Example: fractions 1, start 100, stop 1000. The value 100 lies in band 7 (about 89.1 to
		/// 177.8) and 1000 in band 10, giving firstBand 7 and length 4 with centers 125, 250, 500
		/// and 1000. Returns null if either frequency lies outside the table bands or if start's
		/// band comes after stop's.
		/// </summary>
		public static OctaveDataAxis Create(int numberOfOctaveFractions, float start, float stop) {
			int indexOfStart;
			if (!GetISOBandIndexOf(numberOfOctaveFractions, start, out indexOfStart)) {
				return null;
			}
			int indexOfStop;
			if (!GetISOBandIndexOf(numberOfOctaveFractions, stop, out indexOfStop)) {
				return null;
			}
			if (indexOfStart > indexOfStop) {
				return null;
			}
			int length = indexOfStop - indexOfStart + 1;
			return new OctaveDataAxis(numberOfOctaveFractions, indexOfStart, length, "Hz");
		}

		/// <summary>
		/// Only 1 and 3 fractions are handled; any other value returns false. Each candidate band k
		/// spans 10^(0.3 * (k - 0.5) / fractions) to 10^(0.3 * (k + 0.5) / fractions), the same
		/// edges as OnGetLowerValue and OnGetUpperValue, and the first match wins. On failure index
		/// is left at 0.
		/// </summary>
		public static bool GetISOBandIndexOf(int numberOfOctaveFractions, float frequency, out int index) {
			index = 0;
			if (numberOfOctaveFractions == 1) {
				for (int i = 0; i < ISO_1.Length; i++) {
					float value = i - 10 - 0.5f;
					float start = (float)Math.Pow(10, 0.3 / numberOfOctaveFractions * (value));
					value++;
					float stop = (float)Math.Pow(10, 0.3 / numberOfOctaveFractions * (value));
					if (frequency >= start && frequency <= stop) {
						index = i - 10;
						return true;
					}
				}
			}
			if (numberOfOctaveFractions == 3) {
				for (int i = 0; i < ISO_3.Length; i++) {
					float value = i - 21 - 0.5f;
					float start = (float)Math.Pow(10, 0.3 / numberOfOctaveFractions * (value));
					value++;
					float stop = (float)Math.Pow(10, 0.3 / numberOfOctaveFractions * (value));
					if (frequency >= start && frequency <= stop) {
						index = i - 21;
						return true;
					}
				}
			}
			return false;
		}
		#endregion Factories
	}

	#endregion Octave

	#region Table

	/// <summary>
	/// Axis defined by an explicit array with one value per index; the values need not be sorted,
	/// and NaN entries mark indices without a value.
	/// </summary>
	public class TableDataAxis : DataAxis {
		#region Fields

		readonly float[] table;
		/// <summary>
		/// Built by the first index lookup, minimum or maximum call and reused afterwards. The
		/// table is a private copy that this class never writes, so the cached order does not go
		/// out of date.
		/// </summary>
		IList<System.Tuple<int, float>> sortedList;

		#endregion Fields

		#region Constructors

		public TableDataAxis(float[] table, string unit = null)
			: base(unit) {
			this.table = SafeCopy(table);
		}

		internal TableDataAxis(float[] table, IEnumerable<Attribute> attributes)
			: base(attributes) {
			this.table = SafeCopy(table);
		}

		/// <summary>
		/// Pairs each non-NaN value with its original index and sorts the pairs by value, smallest
		/// first. Example: table {5, NaN, 1, 3} gives (2, 1), (3, 3), (0, 5). List.Sort is not
		/// stable, so the order among equal values is not fixed.
		/// </summary>
		static IList<Tuple<int, float>> CreateSortedList(float[] table) {
			if (table == null || !table.Any()) {
				return new System.Collections.Generic.List<System.Tuple<int, float>>();
			}
			var list = new System.Collections.Generic.List<System.Tuple<int, float>>(table.Length);
			for (int i = 0; i < table.Length; i++) {
				float current = table[i];
				if (!float.IsNaN(current)) {
					list.Add(new System.Tuple<int, float>(i, current));
				}
			}
			list.Sort((x, y) => x.Item2 > y.Item2 ? 1 : (x.Item2 < y.Item2 ? -1 : 0));
			return list;
		}

		/// <summary>
		/// Copies the caller's array so later changes to it do not reach the axis; null stays null.
		/// </summary>
		static float[] SafeCopy(float[] table) {
			if (table == null) {
				return null;
			}
			float[] safeCopy = new float[table.Length];
			Array.Copy(table, safeCopy, table.Length);
			return safeCopy;
		}
		#endregion Constructors

		#region Mappers

		protected override float OnGetCenterValue(int index) {
			if (this.table == null) {
				return float.NaN;
			}
			if (index < 0) {
				return float.NaN;
			}
			if (index > this.table.Length - 1) {
				return float.NaN;
			}
			return table[index];
		}

		/// <summary>
		/// Every bin has zero width: lower, center and upper are the same table value.
		/// </summary>
		protected override float OnGetLowerValue(int index) {
			return this.OnGetCenterValue(index);
		}
		protected override float OnGetUpperValue(int index) {
			return this.OnGetCenterValue(index);
		}

		/// <summary>
		/// Returns the original index of the smallest stored value that is at least the given
		/// value, not of the nearest one. With table {5, 1, 3}, 2 gives index 2 (value 3), 0 gives
		/// index 1, and 6 gives -1.
		/// </summary>
		protected override int OnGetIndexOf(float value) {
			if (float.IsNaN(value)) {
				return -1;
			}
			if (this.sortedList == null) {
				this.sortedList = CreateSortedList(this.table);
			}
			var t = this.sortedList.FirstOrDefault(x => x.Item2 >= value);
			if (t == null) {
				return -1;
			}
			return t.Item1;
		}

		#endregion Mappers

		#region Clone

		protected override object OnClone() {
			return new TableDataAxis(this.table, this.Unit);
		}

		#endregion Clone

		#region Properties

		/// <summary>
		/// The smallest and largest non-NaN values come from the two ends of the sorted list; both
		/// are NaN when the table is null, empty or all NaN.
		/// </summary>
		protected override float GetMinimum() {
			if (this.sortedList == null) {
				this.sortedList = CreateSortedList(this.table);
			}
			var t = this.sortedList.FirstOrDefault();
			if (t == null) {
				return float.NaN;
			}
			return t.Item2;
		}

		protected override float GetMaximum() {
			if (this.sortedList == null) {
				this.sortedList = CreateSortedList(this.table);
			}
			var t = this.sortedList.LastOrDefault();
			if (t == null) {
				return float.NaN;
			}
			return t.Item2;
		}
		#endregion Properties

		#region Helper

		/// <summary>
		/// Hands out a fresh copy, and returns false for a null or empty table so that ToXml writes
		/// no data section.
		/// </summary>
		protected override bool GetXmlAxisData(out float[] data) {
			data = null;
			if (this.table == null || !this.table.Any()) {
				return false;
			}
			data = new float[this.table.Length];
			this.table.CopyTo(data, 0);
			return true;
		}

		#endregion Helper

		#region Utilities

		/// <summary>
		/// Same search as OnGetIndexOf, but returns the position in sorted order: with table {5, 1,
		/// 3}, 2 gives 1 rather than the table index 2.
		/// </summary>
		public int GetSortedIndexOf(float value) {
			if (float.IsNaN(value)) {
				return -1;
			}
			if (this.sortedList == null) {
				this.sortedList = CreateSortedList(this.table);
			}
			var t = this.sortedList.FirstOrDefault(x => x.Item2 >= value);
			if (t == null) {
				return -1;
			}
			return this.sortedList.IndexOf(t);
		}

		#endregion Utilities
	}

	#endregion Table

	#region Time

	/// <summary>
	/// Linear axis that starts at 0, has no unit, and is paired with an absolute start time.
	/// AttachXmlAttributes is not overridden, so AbsoluteStart is not among the XML attributes.
	/// </summary>
	public class TimeDataAxis : LinearDataAxis {
		#region Fields

		readonly System.DateTime absoluteStart = DateTime.MinValue;

		#endregion Fields

		#region Constructors

		public TimeDataAxis(System.DateTime absoluteStart, float step, int length)
			: base(0, step, length) {
			this.absoluteStart = absoluteStart;
		}

		#endregion Constructors

		#region Properties

		public DateTime AbsoluteStart {
			get { return this.absoluteStart; }
		}

		#endregion Properties

		#region Clone

		/// <summary>
		/// The clone keeps AbsoluteStart, step and length, and gets the default null unit.
		/// </summary>
		protected override object OnClone() {
			return new TimeDataAxis(this.AbsoluteStart, this.Step, this.Length);
		}

		#endregion Clone
	}

	#endregion Time

	#endregion DataAxis
}
