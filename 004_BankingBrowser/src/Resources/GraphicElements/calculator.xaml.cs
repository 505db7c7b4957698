namespace BankingBrowser.Resources.GraphicElements
{
    /// <summary>
    /// Logica di interazione per Calculator.xaml
    /// </summary>
    public partial class calculator
    {
        public calculator()
        {
            // InitializeComponent builds the nine paths from XAML; call it before touching them.
            InitializeComponent();
        }
    }
}
