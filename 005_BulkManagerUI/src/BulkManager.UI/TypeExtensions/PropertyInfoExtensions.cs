using System.Reflection;
using BulkManager.UI.Definition;
using BulkManager.UI.Definition.Form;
using BulkManager.UI.Model;
using Newtonsoft.Json;

namespace BulkManager.UI.TypeExtensions
{
    public static class PropertyInfoExtensions
    {
        /// <summary>
        /// Sets the dynamic property value.
        /// </summary>
        /// <param name="prop">The prop.</param>
        /// <param name="dynamicProperty">The dynamic property.</param>
        /// <param name="model">The model.</param>
        /// <param name="converter">The converter.</param>
        public static void SetDynamicPropertyValue(this PropertyInfo prop, FormProperty dynamicProperty, PageModel model, IFieldValueConverter converter = null)
        {
            // A null form property leaves the model's current value unchanged.
            if (dynamicProperty != null)
            {
                // The value is round-tripped through JSON so it is rebuilt as the property's type.
                // With a converter, the converter's result is assigned as is, so it must be
                // assignable to the property.
                var json = JsonConvert.SerializeObject(dynamicProperty.Value);
                //Check if ValueConverter is present => Use it to correct the field
                var value = converter == null
                    ? JsonConvert.DeserializeObject(json, prop.PropertyType)
                    : converter.FromUIValue(JsonConvert.DeserializeObject(json, typeof(object)));
                //Set the value
                prop.SetValue(model, value, null);
            }
        }

        private static JsonSerializerSettings SerializerSettings
        {
            get
            {
                return new JsonSerializerSettings
                {
                    ObjectCreationHandling = ObjectCreationHandling.Auto
                };
                
            }
        }
    }
}
