using System.Windows;
using System.Windows.Controls;

namespace BankingBrowser.View.Controls.ExtPanel {
	/// <summary>
	/// Interactionlogic for ExtensiblePanel.xaml
	/// </summary>
	public partial class ExtensiblePanel : UserControl {
		public ExtensiblePanel() {
			InitializeComponent();
		}//COnstructor

		/// <summary>
		/// The setter copies the elements into the internal panel; the collection passed in is not
		/// kept.
		/// </summary>
		public UIElementCollection Groups {
			get { return this._Groups.Children; }
			set {
				this._Groups.Children.Clear();
				// A UIElement still parented to another panel throws here.
				foreach(UIElement t in value) this._Groups.Children.Add(t);
			}//SET
		}//Property Groups

	}//Class
}//Namespace
