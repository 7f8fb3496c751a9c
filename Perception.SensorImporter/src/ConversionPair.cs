/*
 * Holds one mapping from a source name to a destination sensor field, and resolves the database
 * column name through the shared DestinationSensorFields instance. SaveToXml writes the source,
 * database field name and descriptive destination under a sensor node. LoadFromXml reads them back
 * and rebuilds Destination from the database field name by a reverse lookup.
 */
#region usings
using System.Xml;
using Perception.XmlTools;
#endregion

namespace Perception.SensorImporter
{
    public class ConversionPair
    {
        #region member variables
        public string Source;
        public string Destination;
        public string DatabaseFieldName;
        public string DescriptiveDestination;
        #endregion

        #region constructor
        /// <summary>
        /// Resolves DatabaseFieldName by looking up aDestin; when no field is registered under that
        /// name, aDestin itself becomes the column name.
        /// </summary>
        public ConversionPair(string aSource, string aDestin, string aDescriptiveDestination)
        {
            Source = aSource;
            Destination = aDestin;

            // Get the DatabaseFieldName
            DestinationSensorFields fields = DestinationSensorFields.Instance;
            DestinationSensorField  dsf = fields.GetDestinationSensorField(aDestin);
            if (dsf != null)
            {
                DatabaseFieldName = dsf.DatabaseFieldName;
            }
            else
            {
                DatabaseFieldName = aDestin;
            }

            DescriptiveDestination = aDescriptiveDestination;
        }
        #endregion

        #region void SaveToXml(XmlDocument xmlDoc, XmlNode nodeSensor)
        /// <summary>
        /// Destination is not written here; LoadFromXml reconstructs it from DatabaseFieldName.
        /// </summary>
        public void SaveToXml(XmlDocument xmlDoc, XmlNode nodeSensor)
        {
            XmlHelper.CreateAndFillElement(xmlDoc, nodeSensor, "Source", Source);
            XmlHelper.CreateAndFillElement(xmlDoc, nodeSensor, "DatabaseFieldName", DatabaseFieldName);
            XmlHelper.CreateAndFillElement(xmlDoc, nodeSensor, "DescriptiveDestination", DescriptiveDestination);
        }
        #endregion

        #region bool LoadFromXml(XmlNode nodeSensor)
        public bool LoadFromXml(XmlNode nodeSensor)
        {
            Source = XmlHelper.GetElement(nodeSensor, "Source", Source);
            DatabaseFieldName = XmlHelper.GetElement(nodeSensor, "DatabaseFieldName", DatabaseFieldName);
            string dest = "";
            // The reverse lookup maps the column name back to the field's Name; an unknown column
            // name is reused as the destination.
            if (!string.IsNullOrEmpty(DatabaseFieldName))
            {
                DestinationSensorFields fields = DestinationSensorFields.Instance;
                DestinationSensorField dsf = fields.GetDestinationSensorFieldByDataBaseFieldName(DatabaseFieldName);
                if (dsf != null)
                {
                    dest = dsf.Name;
                }
                else
                {
                    dest = DatabaseFieldName;
                }
            }

            // The Destination element is read only when DatabaseFieldName is null or empty after
            // reading.
            if (string.IsNullOrEmpty(dest))
            {
                dest = XmlHelper.GetElement(nodeSensor, "Destination", Destination);
            }

            Destination = dest;
            DescriptiveDestination = XmlHelper.GetElement(nodeSensor, "DescriptiveDestination", DescriptiveDestination);

            // Every path reaches this line, so the method never returns false.
            return true;
        }
        #endregion
    }
}
