namespace Evvevo.POS.DataAccess.Helpers
{
    #region USINGS

    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;

    #endregion USINGS

    public static class JsonHelper
    {
        /// <summary>
        /// Reads the Tax_Before_Discount flag. A missing or null value, invalid JSON or a null
        /// input all yield false rather than throwing.
        /// </summary>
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

        /// <summary>
        /// Copy of an object made by a JSON round trip; members the JSON leaves out are not copied.
        /// </summary>
        public static T SerializeClone<T>(this T source)
        {
            return JsonConvert.DeserializeObject<T>(JsonConvert.SerializeObject(source));
        }
    }
}
