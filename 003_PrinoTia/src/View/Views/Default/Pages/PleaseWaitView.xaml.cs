/*
 * Waiting page with no logic beyond loading its XAML layout.
 */
using System.Windows.Controls;

namespace PrinoTia.View.Views.Default.Pages
{
    public partial class PleaseWaitView : UserControl
    {
        public PleaseWaitView()
        {
            InitializeComponent();
        }
    }
}
