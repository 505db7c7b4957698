using System.ComponentModel;
using System.Windows;

namespace AlbeLix.Helper
{
    public static class DebugHelper
    {
        /// <summary>
        /// True while the code runs inside the XAML designer.
        /// </summary>
        public static bool IsDesignTime()
        {
            return DesignerProperties.GetIsInDesignMode(new DependencyObject());
        }
    }
}
