namespace BulkManager.Core.Helpers
{
    using global::Umbraco.Core;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;
    /// <summary>
    /// The json helper.
    /// </summary>
    public static class JSONHelper
    {
        #region Public Methods and Operators

        /// <summary>
        /// The csv to json array.
        /// </summary>
        /// <param name="csv">
        /// The csv.
        /// </param>
        /// <returns>
        /// The <see cref="string"/>.
        /// </returns>
        public static string CsvToJSONArray(string csv)
        {
            if (string.IsNullOrWhiteSpace(csv))
            {
                return csv;
            }

            var jsSerializer = new System.Web.Script.Serialization.JavaScriptSerializer();
            return jsSerializer.Serialize(csv.Split(','));
        }

        /// <summary>
        /// The get value.
        /// </summary>
        /// <param name="json">
        /// The json.
        /// </param>
        /// <param name="element">
        /// The element.
        /// </param>
        /// <returns>
        /// The <see cref="string"/>.
        /// </returns>
        public static string GetValue(string json, string element)
        {
            if (!IsJSON(json))
            {
                return json;
            }

            var jsonObject = (JObject)JsonConvert.DeserializeObject(json);

            if (jsonObject == null)
            {
                return json;
            }

            var jToken = jsonObject.SelectToken(element);

            return jToken != null ? jToken.Value<string>() : json;
        }

        /// <summary>
        /// The is json.
        /// </summary>
        /// <param name="s">
        /// The s.
        /// </param>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        public static bool IsJSON(string s)
        {
            return !string.IsNullOrEmpty(s) && s.Trim().StartsWith("{") && s.Trim().EndsWith("}");
        }

        #endregion Public Methods and Operators
    }
}
