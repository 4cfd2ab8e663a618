/*
 * Holds one instance each of four repositories, all created in the constructor, so callers reach
 * data access through a single object. Each property has a public setter, so any repository can be
 * replaced after construction.
 */
using Evvevo.POS.Platform.Registration.DataAccess;

namespace Evvevo.POS.Platform.Registration
{
    public class RegisterDataAccess
    {
        public RegisterDataAccess()
        {
            this.LocationRepository = new LocationRepository();
            this.RegistrationDataRepositry = new RegistrationDataRepositry();
            this.LoginRepositry = new LoginRepositry();
            this.RegisterConfigurationRepositry = new RegisterConfigurationRepositry();
        }

        public LocationRepository LocationRepository
        {
            get;
            set;
        }

        public RegistrationDataRepositry RegistrationDataRepositry
        {
            get;
            set;
        }

        public LoginRepositry LoginRepositry
        {
            get;
            set;
        }

        public RegisterConfigurationRepositry RegisterConfigurationRepositry
        {
            get;
            set;
        }                
    }
}
