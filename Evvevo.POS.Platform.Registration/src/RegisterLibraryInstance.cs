/*
 * Builds the registration entry point by wrapping the shared view-model singleton in a
 * RegisterLibraryAccess and linking that view model back to this instance.
 */
using Evvevo.POS.Core.LibraryHelper;
using Evvevo.POS.Platform.Registration.ViewModel;

namespace Evvevo.POS.Platform.Registration
{
	public class RegisterLibraryInstance
	{
		public RegisterLibraryInstance()
		{
			RegisterLibInstanceViewModel = MainRegisterLibViewModel.Instance;
			RegisterLibraryAccess = new RegisterLibraryAccess(RegisterLibInstanceViewModel);
			// The singleton keeps only one back-reference, so creating another instance repoints
			// it to the newest one.
			RegisterLibInstanceViewModel.RegisterLibraryInstance = this;
		}

		public IRegisterLibraryAccess RegisterLibraryAccess { get; set; }

		/// <summary>
		/// Not set in the constructor, so it stays null until a caller assigns it.
		/// </summary>
		public IRegisterToClientBridge RegisterToClientBridge { get; set; }

		public MainRegisterLibViewModel RegisterLibInstanceViewModel { get; set; }
	}
}
