using System;
using System.Windows.Forms;

namespace Perception.Controls.Extended_Controls
{
    /// <summary>
    /// Two panels, the second of which (the "more" details) the button folds away and shows again.
    /// </summary>
    public class AnimatedMoreLessControl : SplitContainer, IRestrictions
    {
        public Button m_btnMoreLess;

        public AnimatedMoreLessControl()
        {
            Orientation = Orientation.Horizontal;
            m_btnMoreLess = new Button { Text = "<<", Dock = DockStyle.Bottom, Height = 16 };
            m_btnMoreLess.Click += m_btnMoreLess_Click;
            Panel1.Controls.Add(m_btnMoreLess);
        }

        public RestrictionsType Restrictions { get; set; }

        private void m_btnMoreLess_Click(object sender, EventArgs e)
        {
            Panel2Collapsed = !Panel2Collapsed;
            m_btnMoreLess.Text = Panel2Collapsed ? ">>" : "<<";
        }
    }
}
