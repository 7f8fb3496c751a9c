/*
 * Shows a data-pool variable on a numeric meter. Setting DataPoolVariableName looks up its pool
 * entry in a data manager shared by every instance. When the entry has a data source, it takes the
 * units and title from it and shows the current value, then hooks the entry for later changes.
 * Both change handlers run on the UI thread, read the data source and pass its value to ShowValue.
 * Disposal unhooks the entry.
 */
using System;
using System.ComponentModel;
using DataSrcManager;
using RecordingInterface;
using Perception.Core.ExtensionMethods;
using static Perception.Win32.percLib32;

namespace Perception.Sheets.Diagnostics.Status
{
	public partial class NumericalPoolMeter : NumericalMeter
	{
		
		#region Data Members
		/// <summary>
		/// Static, so every meter reads through the same manager; the static constructor creates
		/// it, and InitDataPoolResult creates it again if it is null.
		/// </summary>
		private static DataManager m_DataManager;
		private string m_strVariableName;
		private IDataSrc m_DataSource;
		private PoolEntry m_PoolEntry;
		#endregion

		#region Controls Definition
		private System.ComponentModel.IContainer components;
		#endregion

		#region Constructor
		static NumericalPoolMeter()
		{
			if (m_DataManager == null)
			{
				m_DataManager = new DataManagerClass();
			}
		}

		public NumericalPoolMeter () 
		{
			InitializeComponent();
		}
		#endregion

		#region Public Properties

		[Category("DataPool")]
		[Description("Defines the datapool variable name that is associated with the textbox")]
		[DefaultValue(null)]
		public string DataPoolVariableName  
		{
			get {
                return m_strVariableName;
				}

			set {
				// Null or empty names are ignored, so the setter can never clear a binding.
				// Setting the same name again does not rebind; a first assignment always differs
				// because the stored name starts as null.
				if (string.IsNullOrEmpty(value) == false && 
                    string.Compare( m_strVariableName, value)!=0)
				{
					m_strVariableName = value;
					InitDataPoolResult();
				}
				}
		}
		#endregion

		#region events
		/// <summary>
		/// The control registers with the designer container before its own components are built.
		/// </summary>
		public NumericalPoolMeter (System.ComponentModel.IContainer container) 
		{
			container.Add(this);
			InitializeComponent();
		}
		#endregion
		#region event Handling

        // When used by Sheet Designer, it is necessary to ensure that this
        // execute only on the UI thread.
		private void OnPoolEntryDataChanged()
		{
            this.InvokeOnUI(() =>
            {
                if (m_DataSource == null)
                {
                    // The source is looked up here only while none is cached;
                    // OnPoolEntryDataSourceChanged always looks it up again.
                    m_DataSource = m_DataManager.PoolEntries[m_strVariableName]
                                   .DataSource;
                }

                if (m_DataSource != null)
                {
                    ShowValue(m_DataSource.Value);
                }
                else
                {
                    ShowValue(null);
                }
            });
		}

        // When used by Sheet Designer, it is necessary to ensure that this
        // execute only on the UI thread.
		private void OnPoolEntryDataSourceChanged()
		{
            this.InvokeOnUI(() =>
            {
                m_DataSource = m_DataManager.PoolEntries[m_strVariableName]
                               .DataSource;
                if (m_DataSource != null)
                {
                    ShowValue(m_DataSource.Value);
                }
                else
                {
                    ShowValue(null);
                }
            });
		}
		#endregion 


		// Change the DataSrc over which the control will be bound
		public void InitDataPoolResult()
		{
			if (m_DataManager == null)
			{
				m_DataManager = new DataManagerClass();
			}
			// Unhooking comes first, so a rebind never leaves the previous entry hooked.
			UnhookPoolEntry();
			m_DataSource = null;
			// An empty name leaves the meter unbound, with no source and no hook.
			if (string.IsNullOrEmpty(m_strVariableName))
				return;
			m_PoolEntry = m_DataManager.PoolEntries[m_strVariableName];
			if (m_PoolEntry != null)
			{
				m_DataSource = m_PoolEntry.DataSource;
				if (m_DataSource != null)
				{
					Units = m_DataSource.YUnit;
					// For "a.b.c" the split gives three parts, so Title becomes "b", the
					// second-to-last segment. A name without dots falls back to the source's own
					// Name.
					string[] aname = m_strVariableName.Split('.');
					if (aname.Length > 1)
						Title = aname[aname.Length-2];
					else
						Title = m_DataSource.Name;
					OnPoolEntryDataChanged();
				}
				// An entry without a source yet is hooked too, so its source is shown once it arrives.
				HookPoolEntry();
			}
		}	
		 // Converts a boxed variant to an int
		private bool GetInt(object BoxedResult, out int nVal)
		{
			// nVal is 0 whenever false is returned, both for null input and for a failed
			// conversion.
			nVal = 0;
			if (BoxedResult == null)
				return false;
			try
			{
				nVal = Convert.ToInt32(BoxedResult);
                return true;
			}
			catch (Exception e)
			{
				PERC_ASSERT_FAILURE_EXCEPTION(e);
                return false;
			}
		}
		// Converts a boxed variant to a double
		private double GetDouble( object BoxedResult)
		{
			// NaN marks "no value" here, the same as ShowValue uses for null.
			if (BoxedResult == null)
				return double.NaN;
			try
			{
				return  Convert.ToDouble(BoxedResult);
			}
			catch (Exception e)
			{
				PERC_ASSERT_FAILURE_EXCEPTION(e);
                return double.NaN;
			}
		}

        // Puts the value on the display
        private void ShowValue(object oValue)
		{
            if (oValue == null)
			{
                MeterValue = double.NaN;
                return;
			}
			// Only double-typed sources update the meter; for any other type the previous
			// MeterValue stays shown. This line is reached only with a non-null value, which the
			// callers pass only when m_DataSource is set.
			if (m_DataSource.DataType == DataSourceDataType.DST_DOUBLE)
			{
				double res = GetDouble( oValue);
                MeterValue = res;
			}
		}

        private void CleanUp()
        {
            UnhookPoolEntry();
        }

		protected override void Dispose( bool disposing )
		{
			// Unhooking runs on both dispose paths, not only when disposing is true.
			CleanUp();
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent ()
		{
			this.components = new System.ComponentModel.Container();
		}
	}
}
