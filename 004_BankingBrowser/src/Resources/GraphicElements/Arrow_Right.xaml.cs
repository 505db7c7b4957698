using System.Windows.Controls;

namespace BankingBrowser.Resources.GraphicElements
{
    public partial class Arrow_Right : UserControl
    {
        public Arrow_Right()
        {
            InitializeComponent();
        }
    }
}
