/*
 * Holds one named series of float samples together with its axis, alignment, cursor, id and
 * property map, and reads the samples according to the alignment. Pair alignments store two floats
 * per point. Min/max data is interleaved as max then min, while complex data keeps all real parts
 * before all imaginary parts. Constructors copy the caller's array and clone the axis and map, so
 * later changes by the caller do not reach the instance. ToXml and CreateFromXml round-trip name,
 * alignment, samples, axis and property map, with rebuilding going through GraphDataFactory.
 * GraphDataCollectionPair wraps two collections in a tuple.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Xml.Linq;

namespace PRIROLOR.Platform.Presentation.Contour
{
	[DebuggerDisplay("{DebuggerDisplay}")]
	class GraphData :
		ReferenceCountedObject,
		System.ICloneable,
		IGraphData, IXmlPersist
	{
		#region static

		/// <summary>
		/// Rises on every construction, because all constructors chain to the private one, and
		/// falls only when Dispose(true) runs; the finalizer path leaves it unchanged.
		/// </summary>
		public static int InstanceCount
		{
			get { return instanceCount; }
		}

		/// <summary>
		/// Handed out and incremented per construction, so each instance gets its own serial, which
		/// Equals compares.
		/// </summary>
		static ulong serialNumber = 0;
		static int instanceCount = 0;

		#endregion

		#region constructors

		/// <summary>
		/// Every public constructor chains here, so each instance gets a timestamp and a serial,
		/// with id Guid.Empty and cursor -1 unless overwritten.
		/// </summary>
		GraphData()
		{
			timeStamp = GraphDataFactory.ElapsedMilliseconds;

			serial = serialNumber++;
			id = Guid.Empty;
			cursor = -1;
			lockObject = new object();

			++instanceCount;

			DebugSettings.InstanceMap(serial, 1);
		}

		/// <summary>
		/// A null or empty array leaves values null. When samples exist but no axis is given, an
		/// IndexDataAxis sized to the raw array length is created, so pair data of 10 floats gets
		/// an axis of 10.
		/// </summary>
		public GraphData(
			string name,
			Guid id,
			int cursor,
			IDataAxis axis,
			float[] arr,
			DataAlignment alignment,
			IPropertyMap propertyMap)
			: this()
		{
			this.name = name;
			this.id = id;
			this.cursor = cursor;
			this.alignment = alignment;

			if (axis != null)
			{
				this.axis = axis.Clone() as IDataAxis;
			}

			if (propertyMap != null)
			{
				this.propertyMap = propertyMap.Clone() as IPropertyMap;
			}

			if (arr != null && arr.Length > 0)
			{
				values = new float[arr.Length];
				Array.Copy(arr, values, arr.Length);

				if (this.axis == null)
				{
					this.axis = new IndexDataAxis(arr.Length);
				}
			}
		}

		public GraphData(
			string name,
			Guid id,
			int cursor,
			IDataAxis axis,
			float[] arr,
			DataAlignment alignment)
			:
			this(name, id, cursor, axis, arr, alignment, null)
		{ }

		public GraphData(
			string name,
			Guid id,
			int cursor,
			IDataAxis axis,
			float[] arr)
			:
			this(name, id, cursor, axis, arr, DataAlignment.SingleValue)
		{ }

		/// <summary>
		/// Passes a null axis, so an index axis is built from the array, and uses SingleValue
		/// alignment.
		/// </summary>
		public GraphData(
			string name,
			Guid id,
			int cursor,
			float[] arr)
			: this(name, id, cursor, null, arr)
		{ }

		/// <summary>
		/// Used by Clone; GetValues hands back a fresh copy, so the clone owns its own array but
		/// has a new serial and timestamp.
		/// </summary>
		GraphData(IGraphData other)
			: this()
		{
			name = other.Name;
			values = other.GetValues();

			if (other.Axis != null)
			{
				axis = other.Axis.Clone() as IDataAxis;
			}

			if (other.PropertyMap != null)
			{
				propertyMap = other.PropertyMap.Clone() as IPropertyMap;
			}

			cursor = other.Cursor;
			alignment = other.Alignment;
			id = other.Id;
		}

		#endregion

		#region debugging

		string DebuggerDisplay
		{
			get { return string.Format("{0}({1}) disposed: {2}", Interface.Name, Interface.Serial, disposed); }
		}

		public override string ToString()
		{
			return DebuggerDisplay;
		}

		#endregion

		#region private properties

		IGraphData Interface
		{
			get { return this; }
		}

		#endregion

		#region destructor

		~GraphData()
		{
			Dispose(false);
		}

		#endregion

		#region IGraphData impl

		#region basic impl

		string IGraphData.Name
		{
			get { return name; }
		}

		/// <summary>
		/// Has no bounds check, so an index outside the array throws IndexOutOfRangeException. For
		/// pair alignments index i reads element 2i, e.g. index 1 of {5,1,7,2} returns 7, the first
		/// float of the second pair.
		/// </summary>
		float IGraphData.this[int index]
		{
			get
			{
				if (values == null)
					return float.NaN;

				if (alignment.IsPair())
				{
					return values[index*2];
				}
				else
				{
					return values[index];
				}
			}
		}

		IDataAxis IGraphData.Axis
		{
			get { return axis; }
		}

		/// <summary>
		/// A pair alignment halves the stored count, e.g. 10 floats give Length 5.
		/// </summary>
		int IGraphData.Length
		{
			get
			{
				int longLength = Interface.LongLength;
				return alignment.IsPair() ? longLength / 2 : longLength;
			}
		}

		int IGraphData.LongLength
		{
			get { return values?.Length ?? 0; }
		}

		int IGraphData.Cursor
		{
			get { return cursor; }
		}

		long IGraphData.LifeTime
		{
			get { return (GraphDataFactory.ElapsedMilliseconds - timeStamp); }
		}

		ulong IGraphData.Serial
		{
			get { return serial; }
		}

		Guid IGraphData.Id
		{
			get { return id; }
		}

		/// <summary>
		/// Copies under the lock so Dispose cannot clear the array mid-copy, and returns an empty
		/// array rather than null.
		/// </summary>
		float[] IGraphData.GetValues()
		{
			lock (lockObject)
			{
				if (values == null)
					return new float[0];
				if (values.Length == 0)
					return new float[0];

				float[] arr = new float[values.Length];
				Array.Copy(values, arr, values.Length);

				return arr;
			}
		}

		bool IGraphData.TryGetMinMaxAt(int index, out float minValue, out float maxValue)
		{
			minValue = float.NaN;
			maxValue = float.NaN;

			if (alignment != DataAlignment.MinMaxPair)
				return false;

			lock (lockObject)
			{
				if (values == null)
					return false;

				if (values.Length <= 1)
					return false;

				// Valid indices run from 0 to values.Length/2 - 1, so a trailing odd float is
				// never read.
				if (index < 0 || index > values.Length / 2 - 1)
					return false;

				// With {5,1,7,2} and index 1, i is 2, giving max 7 and min 2.
				int i = index * 2;
				maxValue = values[i]; minValue = values[i + 1];
			}

			return true;
		}

		bool IGraphData.GetComplexValues(out float[] real, out float[] imaginary)
		{
			real = null;
			imaginary = null;

			if (alignment != DataAlignment.Complex)
				return false;

			lock (lockObject)
			{
				// Length is the stored count halved when the alignment counts as a pair. The two
				// copies then read values[0..length) as real parts and values[length..2*length) as
				// imaginary parts. A length of one or less returns false.
				int length = Interface.Length;

				if (length <= 1)
					return false;

				real = new float[length];
				imaginary = new float[length];

				Array.Copy(values, 0, real, 0, length);
				Array.Copy(values, length, imaginary, 0, length);
			}

			return true;
		}

		DataAlignment IGraphData.Alignment
		{
			get { return alignment; }
		}

		/// <summary>
		/// Created on first read, so callers, including ToXml, never see null here.
		/// </summary>
		IPropertyMap IGraphData.PropertyMap
		{
			get
			{
				if (propertyMap == null)
				{
					propertyMap = InternalPropertyMap.Create();
				}

				return propertyMap;
			}
		}

		#endregion

		#region ic impl

		/// <summary>
		/// The clone is AddRef'd before return, so the caller receives an already counted
		/// reference.
		/// </summary>
		object System.ICloneable.Clone()
		{
			IGraphData cloned = new GraphData(Interface);
			((IReferenceCountedObject)cloned).AddRef();

			return cloned;
		}

		#endregion

		#region disposable pattern

		public void Dispose()
		{
			Dispose(true);

			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// The disposed flag keeps a second call from decrementing the instance count twice.
		/// Clearing values makes later reads report NaN, empty arrays or zero length.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (disposed)
				return;

			if (disposing)
			{
				lock (lockObject)
				{
					propertyMap?.Dispose();
					values = null;
				}

				--instanceCount;
				DebugSettings.InstanceMap(serial, -1);
			}

			disposed = true;
		}

		#endregion

		#endregion

		#region xml impl

		/// <summary>
		/// Samples are written as base64 inside a CDATA section, leaving an empty Values element
		/// when there are none. The longLength attribute lets the reader cross-check the decoded
		/// count. Axis and map are added only when they implement IXmlPersist and TryToXml
		/// succeeds.
		/// </summary>
		string IXmlPersist.ToXml()
		{
			XDocument doc = new XDocument(
				new XComment("Graph data in internal xml format"),
				new XComment($"Created: {DateTime.Now}"),
				new XElement(xmlRoot,
					new XAttribute("name", name),
					new XAttribute("alignment", alignment),
					new XAttribute("longLength", Interface.LongLength)));

			XElement eleValues = new XElement("Values");

			if (values != null)
			{
				if (values.Length > 0)
					eleValues.Add(new XCData(BytesEncoder.ToBase64String(values)));
			}

			doc.Root.Add(eleValues);

			if (Interface.Axis is IXmlPersist persistAxis)
			{
				if (persistAxis.TryToXml(out XElement el))
					doc.Root.Add(el);
			}

			if (Interface.PropertyMap is IXmlPersist persistPropertyMap)
			{
				if (persistPropertyMap.TryToXml(out XElement el))
					doc.Root.Add(el);
			}

			return doc.ToString();
		}

		const string xmlRoot = "GraphData";

		/// <summary>
		/// Id and cursor are not stored in the XML, so restored data gets Guid.Empty and cursor -1
		/// from this call.
		/// </summary>
		public static bool CreateFromXml(
			string xml,
			bool dryRun,
			out IGraphData graphData)
		{
			graphData = null;

			if (string.IsNullOrEmpty(xml))
				return false;

			// as fast as possible
			if (!xml.Contains($"<{xmlRoot} "))
				return false;

			if (!xml.Contains($"</{xmlRoot}>"))
				return false;

			// A dry run reports success after only the substring checks, so true does not promise
			// that a full parse would succeed.
			if (dryRun)
				return true;

			XDocument doc = null;

			try
			{
				doc = XDocument.Parse(xml);
			}
			catch (System.Xml.XmlException)
			{ }

			if (doc == null)
				return false;

			if (!string.Equals(doc.Root?.Name?.LocalName, xmlRoot))
				return false;

			string name = doc.Root.Attribute("name")?.Value;
			string alignmentStr = doc.Root.Attribute("alignment")?.Value;

			// A missing or unknown alignment falls back to SingleValue.
			if (!Enum.TryParse(alignmentStr, out DataAlignment alignment))
				alignment = DataAlignment.SingleValue;

			// check whether we have values
			string longLengthAttrValue = doc.Root.Attribute("longLength")?.Value;

			if (!int.TryParse(longLengthAttrValue, out var longLength))
				longLength = 0;

			// The first node under Values must be CDATA, so XML saved without samples, which has
			// an empty Values element, is rejected here.
			if (!(doc.Root.Element("Values")?.FirstNode is XCData eleValues))
				return false;

			float[] arr = BytesEncoder.FromBase64String(eleValues.Value);

			Trace.Assert(arr.Length == longLength);

			string xmlAxis = doc.Root?.Element(DataAxis.XmlElementName)?.ToString();
			IDataAxis axis = xmlAxis != null ? DataAxis.CreateFromXml(xmlAxis) : null;

			IPropertyMap map = InternalPropertyMap.Create(doc.Root?.Element("PropertyMap"));
			// Marks the map so consumers can tell the data came back from XML.
			map.SetValue(PropertyMap.IsXmlRestored, true);

			// use the factory method for all
			graphData = GraphDataFactory.Create(name, arr, -1, Guid.Empty, axis, alignment, map);

			return true;
		}

		#endregion

		#region static creators

		/// <summary>
		/// Halves the point count by taking the larger of each adjacent pair through the indexer.
		/// For a source Length of 5, length is 2, arr[0] is max(s0,s1), arr[1] is max(s2,s3), and
		/// s4 is dropped. A null or empty source gives null.
		/// </summary>
		public static IGraphData Compress(
			IGraphData source, int factor)
		{
			if (source == null)
				return null;

			if (source.Length == 0)
				return null;

			int length = source.Length / 2;

			// check for whether half full
			if ((2 * length) > source.Length)
				--length;

			float[] arr = new float[length];

			for (int i = 0; i < length; ++i)
			{
				arr[i] = Math.Max(source[i * 2], source[i * 2 + 1]);
			}

			return GraphDataFactory.Create(arr);
		}

		/// <summary>
		/// Compares serials, so this is instance identity rather than content equality, and a clone
		/// never equals its source.
		/// </summary>
		public static bool Equals(IGraphData data1, IGraphData data2)
		{
			if (data1 == null && data2 == null)
				return true;
			else if (data1 == null && data2 != null)
				return false;
			else if (data1 != null && data2 == null)
				return false;

			return (data1.Serial == data2.Serial);
		}

		#endregion

		#region private fields

		/// <summary>
		/// Only values, propertyMap and disposed change after construction, all of them in Dispose
		/// or the lazy map getter. lockObject guards the array reads and the teardown.
		/// </summary>
		readonly string name;
		readonly long timeStamp;
		readonly ulong serial;
		readonly Guid id;
		readonly int cursor;
		float[] values;
		readonly IDataAxis axis;
		readonly DataAlignment alignment;
		IPropertyMap propertyMap;
		bool disposed;
		readonly object lockObject;

		#endregion
	}

	/// <summary>
	/// Contains data collection tuple
	/// Must be instantiate with the first filled, or both.
	/// </summary>
	class GraphDataCollectionPair :
		Tuple<IGraphDataCollection, IGraphDataCollection>,
		IGraphDataCollectionPair,
		ICloneable
	{
		#region constructors

		public GraphDataCollectionPair(
			IGraphDataCollection first, IGraphDataCollection second)
			: base(first, second)
		{ }

		public GraphDataCollectionPair(
			IGraphDataCollection first) :
			this(first, null) { }

		GraphDataCollectionPair(IGraphDataCollectionPair other)
			: this(other.First, other.Second)
		{ }

		#endregion

		#region empty

		/// <summary>
		/// Builds a new pair with both slots null on each call.
		/// </summary>
		public static IGraphDataCollectionPair Empty
		{
			get { return new GraphDataCollectionPair(null, null); }
		}

		#endregion

		#region static methods

		/// <summary>
		/// Checks to see if the pair is null or empty
		/// </summary>
		public static bool IsNullOrEmpty(IGraphDataCollectionPair pair)
		{
			if (pair == null)
				return true;

			return pair.IsEmpty();
		}

		#endregion

		#region IGraphDataCollectionPair

		public IGraphDataCollection First
		{
			get { return Item1; }
		}

		public IGraphDataCollection Second
		{
			get { return Item2; }
		}

		/// <summary>
		/// Makes a shallow copy: the new pair refers to the same two collections without cloning
		/// them.
		/// </summary>
		public object Clone()
		{
			return new GraphDataCollectionPair(this);
		}

		#endregion
	}
}
