using Evvevo.POS.Core.LibraryHelper;
using Evvevo.POS.Platform.Session.ViewModel;
using System;

namespace Evvevo.POS.Platform.Session
{
    /// <summary>
    /// Class to access session library
    /// </summary>
    public class SessionLibraryAccess : ISessionLibrary
    {
        /// <summary>
        /// Constructor for SessionLibraryAccess
        /// </summary>
        /// <param name="sessionViewModel">Session ViewModel</param>
        public SessionLibraryAccess(SessionViewModel sessionViewModel)
        {
            // Every member below reads or writes through this view model, so it must not be null.
            SessionViewModel = sessionViewModel;
        }

        /// <summary>
        /// Check if IsCreateSession
        /// </summary>
        public bool IsCreateSession => SessionViewModel.IsCreateSession;

        /// <summary>
        /// True to restrict the session report action
        /// </summary>
        public bool RestrictSessionReport        
        {
            get
            {
                // The flag lives on the view model, so setting it here changes the same state the
                // session view uses.
                return SessionViewModel.RestrictSessionReport;
            }
            set
            {
                SessionViewModel.RestrictSessionReport = value;
            }
        }

        /// <summary>
        /// Active session
        /// </summary>
        public Object ActiveSession => SessionViewModel.ActiveSession;

        /// <summary>
        /// Session ViewModel
        /// </summary>
        internal SessionViewModel SessionViewModel { get; set; }
    }
}
