/*
 * Supplies display metadata for one sheet and answers keyed information queries about it. The
 * provider exposes fixed name, icon, index and creatability values, while the retriever fills an
 * out value per requested item and returns that value's runtime type for callers to cast against.
 */
using DevExpress.Utils;
using Perception.Common;
using Perception.Sheets.Settings;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Runtime.Versioning;
namespace Perception.Sheets.ProbeStatus;

public class SheetControlInfoProvider : ISheetInformationProvider
{
    public string Name => Perception.Sheets.ProbeStatus.Properties.Resources.IDS_USERNAME;
    public Icon Icon => Perception.Sheets.ProbeStatus.SheetControl.SheetIcon;
    public int PreferredSheetIndex => -1;
    public ManuallyCreateType ManuallyCreatable => ManuallyCreateType.Creatable;
}
public class StatusSheetInfoRetriever : ISheetInfoRetriever
{
    /// <summary>
    /// Every branch assigns Information before the return, so the returned Type always matches the
    /// handed-out object; unrecognised items get a bare object.
    /// </summary>
    public Type GetInformation(InformationItem item, out object Information)
    {
        switch (item)
        {
            default:
                Information = new object();
                break;
            case InformationItem.Description:
                Information = Perception.Sheets.ProbeStatus.Properties.Resources.IDS_SHEET_DESCRIPTION;
                break;
            case InformationItem.IDs:
                List<long> ids = new();
                ids.Add(0x02);
                ids.Add(0x04);
                Information = ids;
                break;
            case InformationItem.ChannelUsage:
                // The three restriction values are merged with bitwise OR into one channel-usage
                // value.
                Information = RestrictionBase.RAILPROTECTHAND |
                              RestrictionBase.RAILPROTECTEYE |
                              RestrictionBase.RAILPROTECTFOOT;
                break;
        }
        return Information.GetType();
    }
}
