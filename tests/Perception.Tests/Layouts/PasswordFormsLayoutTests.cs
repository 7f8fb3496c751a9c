using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Perception.Restrictions;
using Xunit;

namespace Perception.Tests.Layouts
{
    public class PasswordFormsLayoutTests
    {
        /// <summary>A click in the middle of each password box of the restrictions password forms reaches the box.</summary>
        [Fact]
        public void EachPasswordBoxCanBeClicked()
        {
            foreach (Form form in new Form[] { new SetRestrictionsPasswordForm(), new EnterRestrictionsPasswordForm(), new ChangeRestrictionsPasswordForm(), new ClearRestrictionsPasswordForm() })
                using (form)
                    foreach (TextBox box in form.Controls.OfType<TextBox>())
                        Assert.Same(box, form.GetChildAtPoint(new Point(box.Left + box.Width / 2, box.Top + box.Height / 2)));
        }
    }
}
