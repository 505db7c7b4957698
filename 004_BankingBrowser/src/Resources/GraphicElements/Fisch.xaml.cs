using System.Windows.Controls;
using System.Windows.Media;

namespace BankingBrowser.Resources.GraphicElements
{
    public partial class Fisch : UserControl
    {
        /// <summary>
        /// Replaces the path's fill, for example "#fe2d34", as Play.Color does.
        /// </summary>
        public string Color
        {
            set
            {
                PFill.Fill = new SolidColorBrush((Color)ColorConverter.ConvertFromString(value));
            }
        }

        public Fisch()
        {
            InitializeComponent();
        }
    }
}
