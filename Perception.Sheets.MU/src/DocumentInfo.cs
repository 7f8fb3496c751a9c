using System.Collections.Generic;
using Perception.MU.Calculations;
using Perception.MU.Interfaces;
using Perception.Sheets.MU.Properties;

namespace Perception.Sheets.MU
{
    /// <summary>
    /// Class for collecting the document infos of the data sheets.
    /// </summary>
    public class DocumentInfos
    {
        private List<DocumentInfo> _documents = new List<DocumentInfo>();

        public List<DocumentInfo> Documents
        {
            get { return _documents;}
        }


        /// <summary>
        /// One entry is added per recorder, current sensor and torque sensor. Calling it again
        /// appends duplicates, because the list is never cleared.
        /// </summary>
        public void InitDocuments(MU_CalculationsControl parent)
        {
            foreach (Recorder recorder in Recorders.Instance.Items)
            {
                IDataSheet ds = recorder;
                _documents.Add(new DocumentInfo(ds.DataSheetShortName, ds.DataSheetInfo, ds.DataSheetDate, DocCategory.Recorder, "BELROFEN"));
            }
            foreach (LEM lemSensor in LEMS.Instance.Items)
            {
                IDataSheet ds = lemSensor;
                // LEM sensors are listed under the "LEMS" subcategory; every other data sheet is
                // listed under "BELROFEN".
                _documents.Add(new DocumentInfo(ds.DataSheetShortName, ds.DataSheetInfo, ds.DataSheetDate, DocCategory.CurrentTransducer, "LEMS"));
            }
            foreach (BELROFENSensor belroFenSensor in BELROFENSensors.Instance.Items)
            {
                IDataSheet ds = belroFenSensor;
                _documents.Add(new DocumentInfo(ds.DataSheetShortName, ds.DataSheetInfo, ds.DataSheetDate, DocCategory.CurrentTransducer, "BELROFEN"));
            }
            foreach (TorqueSensor torqueSensor in TorqueSensors.Instance.Items)
            {
                IDataSheet ds = torqueSensor;
                _documents.Add(new DocumentInfo(ds.DataSheetShortName, ds.DataSheetInfo, ds.DataSheetDate, DocCategory.MechnicalTransducer, "BELROFEN"));
            }
        }
    }
    /// <summary>
    /// Document informations, including name, info and date.
    /// </summary>
    public class DocumentInfo
    {
        /// <summary>
        /// Name of document
        /// </summary>
        private string _name;
        /// <summary>
        /// Info of document
        /// </summary>
        private string _info;
        /// <summary>
        /// Document date
        /// </summary>
        private string _docDate;
        /// <summary>
        /// Main category of document
        /// </summary>
        private DocCategory _mainCategory;
        /// <summary>
        /// Sub category of document
        /// </summary>
        private string _subCategory;
        /// <summary>
        /// These are the column widths used by ToString.
        /// </summary>
        private int _nameWidth = 30;
        private int _infoWidth = 25;

        #region Functions

        /// <summary>
        /// Constructor of document infos
        /// </summary>
        /// <param name="name">Name of document</param>
        /// <param name="info">Info of document</param>
        /// <param name="docDate">Date of document</param>
        /// <param name="mainCategory">Main category of document</param>
        /// <param name="subCategory">Sub category of document</param>
        public DocumentInfo(string name, string info, string docDate, DocCategory mainCategory, string subCategory)
        {
            _name = name;
            _info = info;
            _docDate = docDate;
            _mainCategory = mainCategory;
            _subCategory = subCategory;
        }
        /// <summary>
        /// Name of document
        /// </summary>
        public string Name
        {
            get { return _name; }
        }
        /// <summary>
        /// Info of document
        /// </summary>
        public string Info
        {
            get { return _info; }
        }
        /// <summary>
        /// Date of document
        /// </summary>
        public string DocDate
        {
            get { return _docDate; }
        }
        /// <summary>
        /// Main category of document
        /// </summary>
        public DocCategory MainCategory
        {
            get { return _mainCategory; }
        }
        /// <summary>
        /// Sub category of document
        /// </summary>
        public string SubCategory
        {
            get { return _subCategory; }
        }

        /// <summary>
        /// Pads the name to 30 and the info to 25 characters for column-aligned text. Longer values
        /// are not cut, so they shift the following columns.
        /// </summary>
        public override string ToString()
        {
            return this._name.PadRight(_nameWidth) + this.Info.PadRight(_infoWidth) + this._docDate;
        }

        #endregion
    }
}
