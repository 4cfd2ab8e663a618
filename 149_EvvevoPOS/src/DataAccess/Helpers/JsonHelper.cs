namespace Evvevo.POS.DataAccess.Helpers
{
    #region USINGS

    using Newtonsoft.Json.Linq;

    #endregion USINGS

    public static class JsonHelper
    {
        public static bool GetConfigValue(string configJson)
        {
            try
            {
                dynamic config = JObject.Parse(configJson);

                bool taxBeforeDiscount = config?.Tax_Before_Discount ?? false;

                return taxBeforeDiscount;
            }
            catch
            {
                return false;
            }
        }
    }
}
