/*
 * Copies an ISensorGroup's name, parent index and position into an HBMDB.Groups row, either
 * refreshing an existing row or filling a new one; both paths use ParentIndex 0 for a group
 * without a parent and always return true.
 */
using System;
using System.Data.Common;
using Perception.SensorManagement.DatabaseSupport.HBMDB;
using PerceptionCommon;
using Perception.SensorManagement;

namespace Perception.SensorManagement.DatabaseSupport
{
    class GroupModifier
    {
        internal static Boolean UpdateDBRowFromGroup(PerceptionCommon.ISensorGroup group, ref HBMDB.Groups r)
        {
            // Resetting first means a row whose group lost its parent ends with ParentIndex 0
            // rather than the old index.
            r.ParentIndex = 0;
            r.Name = group.Name;   
            if (group.Parent != null)
            {
                r.ParentIndex = group.Parent.GroupIndex;
            }
            r.PositionIndex = group.PositionIndex;
            r.perc_NotActive = false;
            // The group must actually be a SensorGroup, or this cast throws InvalidCastException.
            r.perc_Modified = (long)((SensorGroup)(object)group).Modified;
            return true;
        } // UpdateDBRowFromGroup
        internal static Boolean CreateNewRowFromGroup(PerceptionCommon.ISensorGroup group, ref HBMDB.Groups r)
        {
            r.ParentIndex = 0;
            if (group.Parent != null)
            {
                r.ParentIndex = group.Parent.GroupIndex;
            }
            r.Name = group.Name;
            r.PositionIndex = group.PositionIndex;
            r.Deletable = true;
            r.Expanded = true;
            r.perc_NotActive = false;
            // New rows start deletable, expanded and with perc_Modified 0, whereas updates copy
            // the group's Modified value.
            r.perc_Modified = 0;
            return true;
        } // CreateNewRowFromGroup
    }
}
