// Stand-in for DevExpress.LookAndFeel.UserLookAndFeel (DevExpress.Utils library): the skin name a control
// is drawn with; plain Windows Forms draws every skin alike.
namespace DevExpress.LookAndFeel
{
    public class UserLookAndFeel
    {
        public static readonly UserLookAndFeel Default = new UserLookAndFeel();

        public string SkinName { get; set; } = "Default";
        public bool UseDefaultLookAndFeel { get; set; } = true;

        public void SetSkinStyle(string skinName)
        {
            SkinName = skinName;
        }
    }
}
