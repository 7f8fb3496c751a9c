/*
 * Wraps an Entity Framework context over a sensor database file and exposes cached read-only lists
 * of groups and sensors. The constructor picks a SQLite or SQL CE provider from the working file's
 * extension. Adds and edits update the context, call SaveChanges, and then replace the cached
 * list. SaveChanges copies the working file back over the original path when the two paths differ.
 * A read-only instance turns every add, edit and save into a no-op, and BeginBulkChanges and
 * EndBulkChanges open and close the underlying connection around a series of calls.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Data.Entity.Core.EntityClient;
using System.Linq;
using System.IO;
using Perception.Win32;
using Perception.SensorManagement.DatabaseSupport;
using Perception.SensorManagement.DatabaseSupport.HBMDB;

namespace Perception.SensorManagement
{
	public class SELDAVIKSensorDatabase
	{
		private SELDAVIKSensorDB_PerceptionEntities m_DbEntities;	// DB Connection
		/// <summary>
		/// Stays null until SensorList is first read, and is replaced after each successful
		/// AddSensor or EditSensor.
		/// </summary>
		ReadOnlyCollection<SenPara> m_RO_SensorList;				// List of Senpara 
		/// <summary>
		/// Stays null until GroupList is first read, and is replaced after each successful AddGroup
		/// or EditGroup.
		/// </summary>
		ReadOnlyCollection<Groups> m_RO_GroupList;				// List of Groups 
		bool m_bDbReadOnly = false;

		public static string SqlCeExtension { get { return ".sdf"; } }
		public static string SQLiteExtenstion { get { return ".SQLite"; } }

		private string m_dbOrigionalPath = string.Empty;
		private string m_dbWorkingPath = string.Empty;


		private SELDAVIKSensorDatabase(){}

		public SELDAVIKSensorDatabase(string databasePath, bool isReadOnly)
			:this(databasePath, databasePath, isReadOnly) {}

		public SELDAVIKSensorDatabase(string origionalDatabasePath, string workingDatabasePath, bool isReadOnly)
		{
			if (m_DbEntities != null)
				return;
			m_dbOrigionalPath = origionalDatabasePath;
			m_dbWorkingPath = workingDatabasePath;
			m_bDbReadOnly = isReadOnly;

			// The provider is chosen from the working path, not the original, so both files are
			// assumed to share a format.
			var helper = GetSqlHelper(m_dbWorkingPath);

            EntityConnectionStringBuilder efBuilder = new EntityConnectionStringBuilder();
            // The model metadata is loaded from resources embedded in the assembly.
            efBuilder.Metadata = "res://*/DatabaseSupport.HBMDB.SELDAVIKSensorDB_Perception.csdl|res://*/DatabaseSupport.HBMDB.SELDAVIKSensorDB_Perception.ssdl|res://*/DatabaseSupport.HBMDB.SELDAVIKSensorDB_Perception.msl";
            efBuilder.Provider = helper.ProviderString;
			efBuilder.ProviderConnectionString = helper.GetProviderConnectionString(m_dbWorkingPath);
            m_DbEntities = new SELDAVIKSensorDB_PerceptionEntities(efBuilder.ConnectionString);
		}

		internal static ISqlHelper GetSqlHelper(string file)
		{
			if (IsSQLite(file))
				return new SQLiteHelper();
			return new SqlCEHelper();
		}

		internal static bool IsSQLite(string file)
		{
			// The match ignores case, so "sensors.sqlite" counts as SQLite; any other extension,
			// including ".sdf" or none at all, falls through to the SQL CE helper.
			return file.EndsWith(SQLiteExtenstion, StringComparison.InvariantCultureIgnoreCase);
		}

		public static string DefaultExtension
		{
			get
			{
				// .NET 5 and later report a major version of 5 or more and get SQLite; .NET
				// Framework reports 4 and gets SQL CE.
				if (Environment.Version.Major >= 5)
					return SQLiteExtenstion;
				return SqlCeExtension;
			}
		}

		internal static DatabaseConverter DefaultConverter
		{
			get
			{
				if (Environment.Version.Major >= 5)
					return new SQLiteConverter();
				return new SqlCompactConverter();
			}
		}

		internal void BeginBulkChanges()
		{
			try
			{
				var connection = m_DbEntities?.Connection;
				// Opening the connection by hand lets the context reuse it across operations
				// instead of opening it for each one, and any failure is swallowed.
				if (connection != null && connection.State == ConnectionState.Closed)
					connection?.Open();
			}
			catch
			{
				// Ignore exceptions. Just means performance isn't optimised
			}
		}

		internal void EndBulkChanges()
		{
			try
			{
				var connection = m_DbEntities?.Connection;
				// Closes only a connection that is not already closed.
				if (connection != null && connection.State != ConnectionState.Closed)
					connection?.Close();
			}
			catch
			{
				// Ignore exceptions. Just means performance isn't optimised
			}
		}

		public void SaveChanges()
		{
			if (m_DbEntities == null)
				return;
			if (m_bDbReadOnly)
				return;
			try
			{
                m_DbEntities.SaveChanges();
				// When the paths differ, the saved working file overwrites the original, so the
				// original only changes after a successful save.
				if (string.Compare(m_dbOrigionalPath, m_dbWorkingPath) != 0)
				{
					File.Copy(m_dbWorkingPath, m_dbOrigionalPath, true);
				}
			}
			catch (Exception exp)
			{
				// The exception is reported and then rethrown, so callers still see it.
				percLib32.PERC_ASSERT_FAILURE_EXCEPTION(exp);
				throw;
			}
		}

		public ReadOnlyCollection<Groups> GroupList
		{
			get
			{
				var gl = new List<Groups>();
				// A null context gives a fresh empty collection that is not cached.
				if (m_DbEntities == null)
					return new ReadOnlyCollection<Groups>(gl);
				// After the first successful read, the same collection is returned even if the
				// database changes by other means.
				if (m_RO_GroupList != null)
					return m_RO_GroupList;
				try
				{
					gl = m_DbEntities.Groups.ToList();
				}
				catch (Exception exp)
				{
					percLib32.PERC_ASSERT_FAILURE_EXCEPTION(exp);
					throw;
				}
				m_RO_GroupList = new ReadOnlyCollection<Groups>(gl);
				return m_RO_GroupList; 
			}
		}

		public ReadOnlyCollection<SenPara> SensorList
		{
			get
			{
				var sl = new List<SenPara>();
				if (m_DbEntities == null)
					return new ReadOnlyCollection<SenPara>(sl);
				if (m_RO_SensorList != null)
					return m_RO_SensorList;
				try
				{
					sl = m_DbEntities.SenPara.ToList();
				}
				catch (Exception exp)
				{
					percLib32.PERC_ASSERT_FAILURE_EXCEPTION(exp);
					throw;
				}
				m_RO_SensorList = new ReadOnlyCollection<SenPara>(sl);
				return m_RO_SensorList;
			}
		}

		public void AddGroup(Groups grp)
		{
			if (m_DbEntities == null)
				return;
			if (m_bDbReadOnly)
				return;
			var gl = new List<Groups>();
			// GroupList reads the stored groups first when no list is cached yet.
			gl.AddRange(GroupList);
			// The new list is built before the insert, so if the save throws, the cache keeps its
			// old contents.
			gl.Add(grp);
			try
			{
				m_DbEntities.AddToGroups(grp);
				SaveChanges();
			}
			catch (Exception exp)
			{
				percLib32.PERC_ASSERT_FAILURE_EXCEPTION(exp);
				throw;
			}
			// The cache is replaced only after SaveChanges has succeeded.
			m_RO_GroupList = new ReadOnlyCollection<Groups>(gl);
		}

		public void AddSensor(SenPara sp)
		{
			if (m_DbEntities == null)
				return;
			if (m_bDbReadOnly)
				return;
			var sl = new List<SenPara>();
			// SensorList reads the stored sensors first when no list is cached yet.
			sl.AddRange(SensorList);
			sl.Add(sp);
			try
			{
				m_DbEntities.AddToSenPara(sp);
				SaveChanges();
			}
			catch (Exception exp)
			{
				percLib32.PERC_ASSERT_FAILURE_EXCEPTION(exp);
				throw;
			}
			m_RO_SensorList = new ReadOnlyCollection<SenPara>(sl);
		}

		public void EditGroup(Groups grp)
		{
			if (m_DbEntities == null)
				return;
			if (m_bDbReadOnly)
				return;
			var gl = new List<Groups>();
			gl.AddRange(GroupList);
			// The passed instance is dropped from the copy, and the entity returned by
			// ApplyCurrentValues takes its place; that is the tracked object with the same key,
			// now holding grp's values.
			gl.Remove(grp);
			try
			{
				gl.Add(m_DbEntities.Groups.ApplyCurrentValues(grp));
				SaveChanges();
			}
			catch (Exception exp)
			{
				percLib32.PERC_ASSERT_FAILURE_EXCEPTION(exp);
				throw;
			}
			m_RO_GroupList = new ReadOnlyCollection<Groups>(gl);
		}

		public void EditSensor(SenPara sensor)
		{
			if (m_DbEntities == null)
				return;
			if (m_bDbReadOnly)
				return;
			var sl = new List<SenPara>();
			sl.AddRange(SensorList);
			// Works the same way as EditGroup: the tracked sensor with the same key receives the
			// new values and takes the passed instance's place in the list.
			sl.Remove(sensor);
			try
			{
				sl.Add(m_DbEntities.SenPara.ApplyCurrentValues(sensor));
				SaveChanges();
			}
			catch (Exception exp)
			{
				percLib32.PERC_ASSERT_FAILURE_EXCEPTION(exp);
				throw;
			}
			m_RO_SensorList = new ReadOnlyCollection<SenPara>(sl);
		}

		internal int RetrieveGroupAutoNr(string GroupName, Int64? ParentIndex)
		{
			Int64 autoNr = -1;

			// When ParentIndex is null, we are passed an invalid command. Return a 
			// nonsensical autonr (currently -1). If this (or ParentIndex is 
			// assigned 0 in an unconditional loop search then we could be in
			// greater trouble. Greater trouble is bad.
			if (ParentIndex.HasValue == false)
				return Convert.ToInt32(autoNr);

			// Each call scans every group in the database, and the first active group whose name
			// and parent both match wins. The name comparison is case-sensitive.
			foreach (Groups grp in m_DbEntities.Groups)
			{
				if (String.Compare(grp.Name, GroupName) == 0) // If name is same
				{
					if ((grp.ParentIndex == ParentIndex.Value)	// AND parent is same
						&& (grp.perc_NotActive == false))		// AND Group is active
					{
						autoNr = grp.GroupIndex;	// Then use this autonr and break
						break;
					}
				}
			}
			// If nothing matches, the result is -1. A GroupIndex outside the Int32 range makes
			// Convert.ToInt32 throw an OverflowException.
			return Convert.ToInt32(autoNr);
		}
	}
}
