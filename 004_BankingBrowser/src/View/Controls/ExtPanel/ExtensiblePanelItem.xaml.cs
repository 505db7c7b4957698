/*
 * A collapsible group item: a title above a bordered panel of child elements, where clicking the
 * title hides or shows the children. SetExtended is the one place that changes the collapsed
 * state. It keeps _isextended, the items' visibility and the border thickness in step. The
 * BorderVisible and displayTitle setters change the same controls directly, so whichever call runs
 * last wins.
 */
using System.Windows;
using System.Windows.Controls;

namespace BankingBrowser.View.Controls.ExtPanel {
	/// <summary>
	/// Interaction logic for ExtensiblePanelItem.xaml
	/// </summary>
	public partial class ExtensiblePanelItem : UserControl {

		/// <summary>
		/// Starts true because the items panel starts visible, and only SetExtended changes it.
		/// </summary>
		bool _isextended = true;

		public ExtensiblePanelItem() {
			InitializeComponent();
			// Runs the setters rather than assigning the fields, so the border starts at thickness
			// 0 and the title is shown.
			this.BorderVisible = false;
			this.displayTitle = true;

		}//COnstructor

		public string Title {
			get { return this._TitleText.Text; }
			set { this._TitleText.Text = value; }
		}//Property Title
		public UIElementCollection Items {
			get { return this._Items.Children; }
			set {
				this._Items.Children.Clear();
				foreach(UIElement t in value) this._Items.Children.Add(t);
			}//SET
		}//Property Items

		public bool IsExtended { get { return this._isextended; } }
		public void SetExtended(bool extend) {
			if(extend) {
				this._Items.Visibility = Visibility.Visible;
				this._isextended = true;
				// The border comes back only when BorderVisible is on, while collapsing below
				// always sets it to 0 whatever BorderVisible says.
				if(this._bordervisible) this.ItemsBorder.BorderThickness = new Thickness(1.0);
			}//IF
			else {
				this._Items.Visibility = Visibility.Collapsed;
				this._isextended = false;
				this.ItemsBorder.BorderThickness = new Thickness(0.0);
			}//ELSE
		}//Method SetExtended

		bool _displayTitle = true;
		public bool displayTitle {
			get { return this._displayTitle; }
			set {
				this._displayTitle = value;
				if(this._displayTitle) this._TitleText.Visibility = Visibility.Visible;
				else {
					this._TitleText.Visibility = Visibility.Collapsed;
					// With the title hidden, the items are forced visible.
					this._Items.Visibility = Visibility.Visible;
				}//ELSE
			}//SET
		}//Property displayTitle

		bool _bordervisible;
		public bool BorderVisible {
			get { return this._bordervisible; }
			set {
				this._bordervisible = value;
				if(this._bordervisible) this.ItemsBorder.BorderThickness = new Thickness(1.0);
				else this.ItemsBorder.BorderThickness = new Thickness(0.0);
			}//SET
		}//Property BorderVisible

		private void Title_Click(object sender, RoutedEventArgs e) {
			// Decides from the panel's actual visibility rather than _isextended, so it also
			// follows changes made by displayTitle.
			if(this._Items.Visibility == Visibility.Visible) this.SetExtended(false);
			else this.SetExtended(true);
		}//EventHandlingMethod Title_Click

	}//Class
}//Namespace
