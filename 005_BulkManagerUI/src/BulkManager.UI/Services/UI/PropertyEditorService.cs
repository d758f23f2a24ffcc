/*
 * Turns a page model's attributed public properties into form fields grouped in tabs, and writes
 * posted field values back into those properties. Both directions start from
 * GetBulkManagerEditorFieldProperties, which yields every public property that carries
 * BulkManagerEditorField. SetUmbPropertyCollection reads each value, passing it through a
 * converter when one is given, then picks a view and config and adds the field to the tab named by
 * the attribute. SetProperties matches form properties back by the attribute's alias and leaves
 * the conversion to SetDynamicPropertyValue. The alias is the only link between a form field and
 * its model property.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Reflection;
using BulkManager.Core.BaseTypes;
using BulkManager.UI.Attributes;
using BulkManager.Extensions.Extensions;
using BulkManager.UI.Definition;
using BulkManager.UI.Definition.Form;
using BulkManager.UI.Exceptions;
using BulkManager.UI.TypeExtensions;
using BulkManager.UI.Model;
using Umbraco.Core;
using Umbraco.Core.PropertyEditors;

namespace BulkManager.UI.Services.UI
{
    public class PropertyEditorService : SingleTon<PropertyEditorService>
    {
        /// <summary>
        /// Set fields in uFomFields model
        /// </summary>
        /// <param name="model">The model.</param>
        public void SetUmbPropertyCollection(PageModel model)
        {
            // Clearing first makes a repeated call rebuild the tabs instead of appending duplicate
            // fields.
            model.Tabs.Clear();
            foreach (var prop in GetBulkManagerEditorFieldProperties(model))
            {
                // The iterator only yields properties that have this attribute, so uiField is
                // never null here.
                var uiField = prop.GetCustomAttribute<BulkManagerEditorField>();

                // A model can drop a field by alias through RenderField; the base PageModel
                // renders every field.
                if (!model.RenderField(uiField.Alias))
                    continue;

                // Label and Description hold the attribute's keys rather than translated text, and
                // View starts as the attribute's own value.
                var field = new FormProperty
                {
                    Alias = uiField.Alias,
                    Description = uiField.DescriptionKey,
                    Label = uiField.NameKey,
                    Editor = uiField.PropertyEditorAlias,
                    Value = prop.GetValue(model),
                    View = uiField.View,
                    HideLabel = uiField.HideLabel
                };

                // The alias comparison is ordinal and case-sensitive, so an alias like
                // "bulkmanager.dropdown" matches none of these checks and keeps the attribute's
                // view.
                if (uiField.PropertyEditorAlias.Equals(Constants.UIFields.BulkManagerDropDownField))
                    field.View = "/app_plugins/bulkmanager/fields/dropdownselector.html";
                if (uiField.PropertyEditorAlias.Equals(Constants.UIFields.BulkManagerBooleanCheckBoxField))
                    field.View = "/app_plugins/bulkmanager/fields/booleanfield.html";
                if (uiField.PropertyEditorAlias.Equals(Constants.UIFields.BulkManagerCheckBoxField))
                    field.View = "/app_plugins/bulkmanager/fields/checkboxlist.html";
                if (uiField.PropertyEditorAlias.Equals(Constants.UIFields.BulkManagerNumericField))
                    field.View = "/app_plugins/bulkmanager/fields/numericfield.html";
                if (uiField.PropertyEditorAlias.Equals(Constants.UIFields.BulkManagerPickerField))
                    field.View = "/app_plugins/bulkmanager/fields/picker.html";
                if (uiField.PropertyEditorAlias.Equals(Constants.UIFields.BulkManagerFilterField))
                    field.View = "/app_plugins/bulkmanager/fields/queryfilter.html";
                if (uiField.PropertyEditorAlias.Equals(Constants.UIFields.BulkManagerFieldMappingField))
                    field.View = "/app_plugins/bulkmanager/fields/fieldmapping.html";

                //Check if valueconverter is set => Update prop with new propertytype and use converter to translate actual value
                if (uiField.FieldValueConverter != null)
                {
                    // The converter type must implement IFieldValueConverter and have a public
                    // parameterless constructor for Activator.CreateInstance; otherwise an
                    // exception stops the whole build of the form.
                    if (!typeof(IFieldValueConverter).IsAssignableFrom(uiField.FieldValueConverter))
                    {
                        throw new InvalidFieldValueConverterClassException(uiField.FieldValueConverter);
                    }

                    // A new converter is created for each field on every call. For example, with
                    // TrueFalseValueConverter a true property value reaches the UI as "1".
                    var converter = (IFieldValueConverter)Activator.CreateInstance(uiField.FieldValueConverter);
                    field.Value = converter.ToUIValue(field.Value);
                }

                //override view and prevalues with data from umbraco
                var propEditor = PropertyEditorResolver.Current.GetByAlias(uiField.PropertyEditorAlias);
                // Umbraco's view is only a fallback: it is used only when neither the attribute
                // nor the alias checks above have set a view.
                if(propEditor != null && string.IsNullOrEmpty(field.View) && propEditor.ValueEditor != null)
                    field.View = propEditor.ValueEditor.View;

                
                //Add configuration of Field
                if (uiField.FieldConfiguration != null)
                {
                    // The same kind of check as for converters: a configuration class that does
                    // not implement IFieldConfiguration throws before any config is built.
                    if (!typeof(IFieldConfiguration).IsAssignableFrom(uiField.FieldConfiguration))
                    {
                        throw new InvalidConfigClassException(uiField.FieldConfiguration);
                    }

                    var config = (IFieldConfiguration)Activator.CreateInstance(uiField.FieldConfiguration);
                    // Custom config goes into a new dictionary, filled entry by entry from
                    // GetConfig.
                    field.Config = new ConcurrentDictionary<string, object>();
                    foreach (var pair in config.GetConfig())
                    {
                        field.Config.Add(pair);
                    }
                }
                else if(propEditor?.ValueEditor != null && propEditor.DefaultPreValues != null)
                {
                    // Umbraco's default prevalues are used only when the attribute names no
                    // configuration class and the editor has a value editor.
                    field.Config = propEditor.DefaultPreValues;
                }


                //set on corresponding tab
                model.EnsureTab(uiField.TabAlias, uiField.TabKey).Properties.Add(field);
            }


        }
        
        /// <summary>
        /// Loops thru umbFields and set's properties in MigrationEngine Model
        /// </summary>
        /// <param name="model"></param>
        public void SetProperties(PageModel model)
        {
            // Runs the opposite direction. For each attributed property, FirstOrDefault finds the
            // form property with the same alias; when no alias matches it gives null, and that is
            // passed on as is.
            foreach (var prop in GetBulkManagerEditorFieldProperties(model))
            {
                var attribute = prop.GetCustomAttribute<BulkManagerEditorField>();
                string propAlias = attribute.Alias;

                // These are the same converter checks as in SetUmbPropertyCollection, so both
                // directions reject the same invalid types.
                if (attribute.FieldValueConverter != null)
                {
                    if (!typeof(IFieldValueConverter).IsAssignableFrom(attribute.FieldValueConverter))
                    {
                        throw new InvalidFieldValueConverterClassException(attribute.FieldValueConverter);
                    }

                    var converter = (IFieldValueConverter)Activator.CreateInstance(attribute.FieldValueConverter);
                    prop.SetDynamicPropertyValue(model.GetAllProperties().FirstOrDefault(p => p.Alias.Equals(propAlias)), model, converter);
                }
                else
                {
                    prop.SetDynamicPropertyValue(model.GetAllProperties().FirstOrDefault(p => p.Alias.Equals(propAlias)), model);
                }
            }
        }

        /// <summary>
        /// Loops thru model properties to get custom properties
        /// </summary>
        /// <param name="model">The model.</param>
        /// <returns></returns>
        private IEnumerable<PropertyInfo> GetBulkManagerEditorFieldProperties(PageModel model)
        {
            // This is a lazy iterator: the reflection runs again each time it is enumerated, and
            // properties without the attribute are skipped.
            foreach (var prop in model.GetType().GetPublicProperties())
            {
                var uiField = prop.GetCustomAttribute<BulkManagerEditorField>();

                if (uiField != null)
                {
                    yield return prop;
                }
            }
        }
    }
}
