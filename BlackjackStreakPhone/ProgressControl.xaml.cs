/*
 * Hosts a progress display whose Text property keeps a copy of the caption and pushes it into the
 * ProgressText element.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace BlackjackStreakPhone
{
    public partial class ProgressControl : UserControl
    {
        private string progressText;

        public ProgressControl()
        {
            InitializeComponent();
        }


        public string Text
        {
            get
            {
                return this.progressText;
            }
            set
            {
                this.progressText = value;
                // The getter returns the stored copy, not the element's current text.
                this.ProgressText.Text = this.progressText;
            }
        }
    }
}
