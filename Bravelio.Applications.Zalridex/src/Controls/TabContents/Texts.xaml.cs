/*
 * Texts tab content that records its tab type and shows the application's short version string in
 * a label.
 */
namespace Bravelio.Applications.Zalridex.Controls.TabContents
{
	#region Using References

	using Code.Enumerations;
	using Pelranix.Components.Extensions.Tracing;
	using Xamarin.Forms;
	using Xamarin.Forms.Xaml;

	#endregion


	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class Texts : TabContentParent
	{
		#region Constructors

		public Texts()
		{
			this.TabPageType = TabPageType.Texts;

			this.InitializeComponent();

			// Has to come after InitializeComponent, which creates the XAML-declared label.
			m_LblAppVersion.Text = TraceX.ApplicationShortVersionString;
		}

		#endregion
		#region Methods

		public override void TabPageActivated()
		{
			// Adds nothing beyond the base activation.
			base.TabPageActivated();
		}
		#endregion

	}
}
