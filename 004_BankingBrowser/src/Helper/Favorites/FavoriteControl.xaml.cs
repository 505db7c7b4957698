using System.Windows.Controls;
using LanleTor.Favorites;

namespace BankingBrowser.Helper.Favorites {
    /// <summary>
    /// One row of the favorites menu: icon, name as a link, and a remove button.
    /// </summary>
    public partial class FavoriteControl : UserControl {
        private readonly Favorite favorite;

        public FavoriteControl(Favorite f) {
            InitializeComponent();
            favorite = f;
            favoriteLink.Content = f.name;
            favoriteLink.ToolTip = f.url;
            favicon.Source = f.getFavIconASBitmap();
        }

        public Favorite getFavortie() {
            return favorite;
        }
    }
}
