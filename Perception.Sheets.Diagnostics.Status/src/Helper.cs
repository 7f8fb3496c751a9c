/*
 * Maps control-engine channels to and from pool-entry names of the form
 * "Active.<group>.<recorder>.<channel>", and reads a pool entry's current value as a double. The
 * lookups rebuild each candidate name and pass it through MakeValidname. A data-source string
 * therefore matches only if it went through the same normalization, which GetPoolNameString
 * applies. Null arguments and missing entries give null, an empty string or NaN.
 */
using Perception.ILO.Engine;
using Engine = Perception.ILO.Engine;
using Perception.Win32;
using System;

namespace Perception.Sheets.Diagnostics.Status
{
	/// <summary>
	/// Helper class for Status
	/// </summary>
	public static class Helper
	{
		public static Engine.CtrlChannel getCtrlChannelFromGroup(Engine.CtrlGroup aGroup, string cDataSource)
		{
			if (aGroup == null)
			{
				return null;
			}
			string oPoolName = "";

			if (aGroup != null)
			{
				// Indices run from 1 through Count inclusive. The first channel whose rebuilt name
				// equals cDataSource is returned, so a later channel with the same name is never
				// reached.
				for (int nIndex = 1; nIndex <= aGroup.Recorders.Count; nIndex++)
				{
					CtrlRecorder oRecorder = aGroup.Recorders[nIndex];
					if (oRecorder != null)
					{
						for (int oChnIndex = 1; oChnIndex <= oRecorder.Channels.Count; oChnIndex++)
						{
							Engine.CtrlChannel oChn = oRecorder.Channels[oChnIndex];
							if (oChn != null)
							{
								oPoolName = "Active." + oRecorder.Group.Name + "." + oRecorder.Name + "." + oChn.Name;
								oPoolName = Helper.MakeValidname(oPoolName);

								// This is exact, case-sensitive string equality against the
								// already normalized name.
								if (cDataSource == oPoolName)
								{
									return oChn;
								}
							}
						}
					}
				}
			}
			return null;
		}

		public static Engine.CtrlChannel getCtrlChannelFromRecorder(Engine.CtrlRecorder aRecorder, string cDataSource)
		{
			if (aRecorder == null)
			{
				return null;
			}

			string oPoolName = "";
			for (int oChnIndex = 1; oChnIndex <= aRecorder.Channels.Count; oChnIndex++)
			{
				Engine.CtrlChannel oChn = aRecorder.Channels[oChnIndex];
				oPoolName = "Active." + aRecorder.Group.Name + "." + aRecorder.Name + "." + oChn.Name;
				oPoolName = Helper.MakeValidname(oPoolName);

				if (cDataSource == oPoolName)
				{
					return oChn;
				}
			}

			return null;
		}

		public static string GetPoolNameString(Engine.CtrlChannel aChannel)
		{
			if (aChannel == null)
			{
				return string.Empty;
			}
			CtrlRecorder oRecorder = aChannel.Recorder;
			if (oRecorder == null)
			{
				return string.Empty;
			}

			string DataSourceString = "";
			// The name is built exactly as the two lookup methods build it, so passing this result
			// to them finds the same channel again.
			DataSourceString = "Active." + oRecorder.Group.Name + "." +
							   oRecorder.Name + "." + aChannel.Name;

			DataSourceString = Helper.MakeValidname(DataSourceString);

			return DataSourceString;
		}

		public static string MakeValidname(string cName)
		{
			string cString = cName;
			// A new data manager is created on each call. MakeValidName rewrites cString in place
			// through ref, using the Normal validation mode.
			DataSrcManager.DataManager oDataManager = new DataSrcManager.DataManagerClass();
			oDataManager.MakeValidName(ref cString, DataSrcManager.DataManagerValidateName.Normal);

			return cString;
		}
		//--------------------------------------------
		/// <summary>
		/// Returns the value of a PoolEntry
		/// </summary>
		/// <param name="aPoolEntryName">
		/// A standard PoolEntry.
		/// </param>
		/// <returns>
		/// </returns>
		public static double GetPoolEntryValue(string aPoolEntryName)
		{
			DataSrcManager.DataManager oDataManager = new DataSrcManager.DataManagerClass();

			// An unknown name, a null entry and an entry without a data source all return NaN.
			// Callers must test the result with double.IsNaN, since NaN never equals itself.
			if (!oDataManager.PoolEntries.EntryExists(aPoolEntryName))
			{
				return double.NaN;
			}

			DataSrcManager.PoolEntry oEntry = oDataManager.PoolEntries[aPoolEntryName];
			if (oEntry == null)
			{
				return double.NaN;
			}

			RecordingInterface.IDataSrc oSrc = oEntry.DataSource;
			if (oSrc == null)
			{
				return double.NaN;
			}

			return GetDouble(oSrc.Value);
		}
		//--------------------------------------------
		/// <summary>
		/// Converts an allegedly double value into a double value
		/// </summary>
		/// <param name="BoxedResult">
		/// Hopefully a boxed double
		/// </param>
		/// <returns>
		/// a double value
		/// </returns>
		public static double GetDouble(object BoxedResult)
		{
			if (BoxedResult == null)
			{
				return double.NaN;
			}
			double d;
			try
			{
				d = System.Convert.ToDouble(BoxedResult);
			}
			catch (System.Exception oException)
			{
				percLib32.PERC_ASSERT_FAILURE_EXCEPTION(oException);
				return double.NaN;
			}
			return d;
		}
	}
}
