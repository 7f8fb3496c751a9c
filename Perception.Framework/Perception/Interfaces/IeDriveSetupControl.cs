using System;
using System.Drawing;
using System.Runtime.Serialization;
using System.Windows.Forms;
using Perception.Common;

namespace Perception.Interfaces
{
    /// <summary>The setup panel the eDrive setup sheet hosts: the sheet hands it the program, its menus, start check and storage.</summary>
    public interface IeDriveSetupControl : IDisposable
    {
        string MenuName { get; }
        string UserName { get; }
        Icon Icon { get; }

        void Initialize(IProgram iProgram);
        void UpdateMenuItems();
        void UpdateToolBarItems();
        ToolStripItem[] GetDynamicMenu();
        ToolStripItem[] GetDynamicToolBar();

        void Serialize(SerializationInfo info, StreamingContext context, string serializationLocation);
        void Deserialize(SerializationInfo info, StreamingContext context);
        void PostLoad(string serializationLocation);

        StartCondition PreStart(IWin32Window windowHandle, out string startConditionDetails);
        void SetRestrictions();
        void SetDefaultStorageLocation();
        void RemoveRTFBDFormulas();
    }
}
