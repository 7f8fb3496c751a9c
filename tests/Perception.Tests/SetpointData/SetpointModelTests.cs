/*
 * Tests the in-memory setpoint types. Setpoint keeps named values with units and axis roles,
 * EditableSetpoint copies a setpoint and carries a status of its own, and LinkedStatusSetpoint
 * reads and writes the status of the setpoint it wraps. HookChanges records the property names
 * from PropertyChanged events so the tests can check which changes were raised and how many.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Perception.SetpointData;
using Perception.SetpointData.Interfaces;
using Xunit;

namespace Perception.Tests.SetpointData
{
    public class SetpointModelTests
    {
        [Fact]
        public void SetpointHoldsNamedValuesWithUnitsAndAxisTypes()
        {
            var setpoint = new Setpoint(2.5);
            setpoint.AddValue("Torque", 12, "Nm");
            setpoint.AddValue("Torque", 13, "Nm");
            var other = new Setpoint(0);
            other.AddValue("Speed", 1500, "RPM");
            ISetpointSingleValue speed = ((ISetpoint)other)["Speed"];
            // One value may hold both the X and the Y role; Z is never assigned and reads as null.
            setpoint.AddValue(speed, SetpointValueType.X);
            setpoint.AddValue(speed, SetpointValueType.Y);
            ISetpoint view = setpoint;

            Assert.Equal(2.5, view.Time);
            // Same names are both kept; the first one is found by name.
            Assert.Equal(new[] { "Torque", "Torque", "Speed" }, view.Values.Select(v => v.Name));
            Assert.Equal(12, view["Torque"].Value);
            // Lookup by name is case-sensitive.
            Assert.Null(view["torque"]);
            Assert.Same(speed, view[SetpointValueType.X]);
            Assert.Same(speed, view[SetpointValueType.Y]);
            Assert.Null(view[SetpointValueType.Z]);
            // A new setpoint has the status Automatic.
            Assert.Equal(SetpointStatus.Automatic, view.Status);
        }

        [Fact]
        public void EditableSetpointCopiesASetpointAndTakesAStatus()
        {
            var original = new Setpoint(4);
            original.AddValue("Speed", 1500, "RPM");
            original.AddValue(((ISetpoint)original)["Speed"], SetpointValueType.X);
            ((ISetpoint)original).IsValid = false;

            IEditableSetpoint editable = new EditableSetpoint(original);
            var changes = new List<string>();
            editable.HookChanges(changes);
            // Only Status is set after hooking, so exactly one change is expected.
            editable.Status = SetpointStatus.Manual;

            Assert.Equal(4, editable.Time);
            Assert.Equal("RPM", editable[SetpointValueType.X].Unit);
            Assert.False(editable.IsValid);
            Assert.Equal(SetpointStatus.Manual, ((ISetpoint)editable).Status);
            Assert.Equal(new[] { "Status" }, changes);
            // The copy's status is its own; setting it leaves the original Automatic.
            Assert.Equal(SetpointStatus.Automatic, ((ISetpoint)original).Status);
        }

        [Fact]
        public void LinkedStatusSetpointSharesTheStatusOfItsSetpoint()
        {
            IEditableSetpoint editable = new EditableSetpoint(7);
            IEditableSetpoint linked = new LinkedStatusSetpoint(editable);
            var changes = new List<string>();
            linked.HookChanges(changes);

            linked.Status = SetpointStatus.Hidden;
            Assert.Equal(SetpointStatus.Hidden, editable.Status);
            editable.Status = SetpointStatus.Editted;
            Assert.Equal(SetpointStatus.Editted, ((ISetpoint)linked).Status);
            // The link raises Status both for a change made through it and for one made directly
            // on the wrapped setpoint.
            Assert.Equal(new[] { "Status", "Status" }, changes);
            Assert.Equal(7, linked.Time);

            // A plain setpoint cannot take a status: setting it through the link changes nothing.
            IEditableSetpoint toPlain = new LinkedStatusSetpoint(new Setpoint(1));
            toPlain.Status = SetpointStatus.Manual;
            Assert.Equal(SetpointStatus.Automatic, toPlain.Status);
        }
    }

    internal static class SetpointTestExtensions
    {
        /// <summary>
        /// The cast throws for a source without INotifyPropertyChanged. Names are added in the
        /// order the events are raised.
        /// </summary>
        public static void HookChanges(this object source, List<string> changes)
        {
            ((INotifyPropertyChanged)source).PropertyChanged += (sender, e) => changes.Add(e.PropertyName);
        }
    }
}
