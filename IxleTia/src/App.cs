using Xamarin.Forms;

namespace IxleTia
{
	/// <summary>
	/// The application: its main page is the point-of-sale start page inside a navigation page,
	/// since every page navigates with PushAsync/PopAsync and draws its own header.
	/// </summary>
	public class App : Application
	{
		/// <summary>
		/// Set when the cashier has logged in with a key; the start page shows the login view while
		/// it is false and the points of sale once it is true.
		/// </summary>
		public static bool IsAutorization { get; set; }

		public App()
		{
			MainPage = new NavigationPage(new IxleTia.Forms.MainMenuForm());
		}
	}
}
