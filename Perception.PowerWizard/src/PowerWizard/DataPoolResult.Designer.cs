using System;
using System.ComponentModel;
using System.Windows.Forms;
using Perception.Core.ExtensionMethods;

namespace Perception.PowerWizard
{
    public partial class DataPoolResult : UserControl
    {
        private string _variableName;
        private RecordingInterface.IDataSrc _dataSource;
        private Perception.DataSrc.Core.Interfaces.IPoolEntryEx _poolEntry;
        private bool _disposed;
        object _oDataSourceValue;
        private string _oDataSourceValueAsString = string.Empty;
        bool _timerBusy = false;

        private System.ComponentModel.IContainer components;
        private Label lblResultValue;
        private Label lblUnits;
        private Label lblParamaterName;
        private ToolTip toolTip1;
        private int _signif = 7;
        private Timer timer1;
        private double _doubleValue = double.NaN;
        private TableLayoutPanel tableLayoutPanel1;

        /// <summary>
        /// Constructor
        /// </summary>
        public DataPoolResult()
        {
            InitializeComponent();

            this.Disposed += new EventHandler(DataPoolResult_Disposed);
        }

        #region Cleanup

        private void DataPoolResult_Disposed(object sender, EventArgs e)
        {
            if (_disposed)
                return;

            try
            {
                UnhookPoolEntry();
                if (_poolEntry != null)
                    _poolEntry.Dispose();
            }

            catch (Exception ex)
            {
                Perception.Win32.percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
            }

            _disposed = true;
        }
        #endregion //Cleanup

        #region Implementation of control interface

        [Category("DataPool")]
        [Description("Defines the number of digits")]
        [DefaultValue(7)]
        public int Signif
        {
            get { return _signif; }
            set
            {
                _signif = value;
                this.InitDataPoolResult(); //update
            }
        }

        [Category("DataPool")]
        [Description("Defines the label")]
        [DefaultValue("")]
        public string Label
        {
            get { return this.lblParamaterName.Text; }
            set
            {
                this.lblParamaterName.Text = value;
            }
        }

        [Category("DataPool")]
        [Description("Defines the datapool variable name that is associated with the textbox")]
        [DefaultValue(null)]
        public string DataPoolVariableName
        {
            get
            {
                return _variableName;
            }
            set
            {
                if (string.IsNullOrEmpty(value)) //nothing to do
                    return;

                if (string.Compare(_variableName, value) != 0)
                {
                    _variableName = value;
                    this.InitDataPoolResult(); //update
                }
            }
        }

        public double DoubleValue
        { 
            get { return _doubleValue;  }
        }
        #endregion

        #region Private implementation

        #region DataSource

        private void HookPoolEntry()
        {
            this.UnhookPoolEntry();
            if (_poolEntry != null)
            {
                _poolEntry.OnDataChanged += new Perception.DataSrc.Core.Interfaces.DataChangedHandler(OnPoolEntryDataChanged);
                _poolEntry.OnDataSourceChanged += new Perception.DataSrc.Core.Interfaces.DataSourceChangedHandler(OnPoolEntryDataSourceChanged);
            }
        }

        private void UnhookPoolEntry()
        {
            if (_poolEntry != null)
            {
                _poolEntry.OnDataChanged -= new Perception.DataSrc.Core.Interfaces.DataChangedHandler(OnPoolEntryDataChanged);
                _poolEntry.OnDataSourceChanged -= new Perception.DataSrc.Core.Interfaces.DataSourceChangedHandler(OnPoolEntryDataSourceChanged);
            }
        }

        /// <summary>
        /// The method that handles event's data source change event of the pool item
        /// </summary>
        /// <param name="Sender"></param>
        private void OnPoolEntryDataSourceChanged(Perception.DataSrc.Core.Interfaces.IPoolEntryEx Sender)
        {
            _dataSource = null;
            _oDataSourceValueAsString = string.Empty;
            DoDataChanged();
        }

        private void OnPoolEntryDataChanged(Perception.DataSrc.Core.Interfaces.IPoolEntryEx Sender)
        {
            DoDataChanged();
        }

        private void DoDataChanged()
        {
            if (_dataSource == null)
            {
                _dataSource = _poolEntry.DataSource;
            }

            if (_dataSource != null)
            {
                _oDataSourceValue = _dataSource.Value;

                if (_oDataSourceValue != null && _oDataSourceValue.ToString() != _oDataSourceValueAsString)
                {
                    _oDataSourceValueAsString = _oDataSourceValue.ToString();
                    this.InvokeOnUI(() => DoShowValue());
                }
            }
            else
            {
                _oDataSourceValue = null;

                if (_oDataSourceValueAsString != "Null")
                {
                    _oDataSourceValueAsString = "Null";
                    this.InvokeOnUI(() => DoShowValue());
                }
            }
        }

        #endregion
        private void DoShowValue()
        {
            // Start async func in timer
            timer1.Enabled = true;
        }

        internal void InitDataPoolResult()
        {
            UnhookPoolEntry();
            _dataSource = null;

            if (string.IsNullOrEmpty(_variableName)) //nothing to initialize
                return;

            _poolEntry = Perception.DataSrc.Core.PoolEntryEx.GetPoolEntry(_variableName);
            if (_poolEntry != null)
            {
                _dataSource = _poolEntry.DataSource; //Used to update the unit

                OnPoolEntryDataChanged(_poolEntry); //Initialize the first value with the units if possible

                HookPoolEntry();
            }
        }

        private void SetOutputValueAsText(string value, string units="")
        {
            var strSplited = value.Split(' ');
            if (strSplited.Length == 2)
            {
                lblResultValue.Text = strSplited[0];
                lblUnits.Text = strSplited[1] + units;
            }
            else
            {
                lblResultValue.Text = value;
                lblUnits.Text = units;
            }
        }

        private void ShowValue(object oValue)
        {
            _doubleValue = double.NaN;

            if (oValue == null)
            {
                SetOutputValueAsText("---");
                return;
            }

            if (_dataSource.DataType == RecordingInterface.DataSourceDataType.enString)
            {
                SetOutputValueAsText(oValue.ToString());
            }
            else
            if (_dataSource.DataType == RecordingInterface.DataSourceDataType.enDouble)
            {
                var nValue = GetDouble(oValue);
                _doubleValue = nValue;

                var sUnit = _dataSource.YUnit;

                if (_signif == 0)
                {
                    int nVal;
                    if (GetInt(oValue, out nVal))
                    {
                        SetOutputValueAsText(nVal.ToString(),sUnit);
                        return;
                    }
                }

                if (double.IsNaN(nValue))
                {
                    SetOutputValueAsText("---");
                    return;
                }

                var strSignif = Perception.Core.Conversion.FloatingPoint.ConvertDoubleToString(nValue, _signif, sUnit);


                SetOutputValueAsText(strSignif, sUnit);
            }
            else
            {
                SetOutputValueAsText(oValue.ToString());
            }
        }

        private double GetDouble(object BoxedResult)
        {
            if (BoxedResult == null)
                return double.NaN;

            try
            {
                return Convert.ToDouble(BoxedResult);
            }
            catch
            {
                return double.NaN;
            }
        }

        private bool GetInt(object BoxedResult, out int nVal)
        {
            nVal = 0;

            if (BoxedResult == null)
                return false;

            try
            {
                nVal = Convert.ToInt32(BoxedResult);
                return true;
            }
            catch
            {
                return false;
            }
        }
        #endregion

        private void timer1_Tick(object sender, EventArgs e)
        {
            if (_timerBusy)
                return;

            try
            {
                _timerBusy = true; // prevent reentrance

                ShowValue(_oDataSourceValue);

                timer1.Enabled = false;
            }
            finally
            {
                _timerBusy = false;
            }

        }
    }
}
