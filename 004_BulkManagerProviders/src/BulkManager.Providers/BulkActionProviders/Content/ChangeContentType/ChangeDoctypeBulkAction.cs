/*
 * Performs the document type change for each queued content item. Execute loads each id and calls
 * ConvertDocument with the target alias, template and property mapping that the dialog controller
 * set on this action. ConvertDocument reads the mapped values, converts them where the aliases
 * differ, switches the type, writes the values back and saves, keeping the document's earlier
 * published state.
 */
using System;
using System.Collections.Generic;
using BulkManager.Extensions.Extensions;
using BulkManager.Extensions.Helpers;
using BulkManager.Extensions.Providers.Attributes;
using BulkManager.Extensions.Providers.BulkAction;
using Umbraco.Core.Models;
using Umbraco.Core;
using BulkManager.Core;
using Umbraco.Core.Logging;
using BulkManager.Core.BaseTypes;
using BulkManager.Core.Repositories.FieldConverters;
using BulkManager.Extensions.Providers.FieldConverter;

namespace BulkManager.Providers.BulkActionProviders.Content.ChangeContentType {
	[BulkActionProvider(BulkManagerProviderId = "BulkManagerContentProvider", IntroKey = "bulkManagerActionChangeDoctype_intro", Id = "Content.ChangeDoctype", Icon = "icon-axis-rotation-2", NameKey = "bulkManagerActionChangeDoctype_name", ControllerRoute = "BulkManagerContentChangeDocTypeActionsDialogApi", UseMenuSeparator = true, SortOrder = 40)]
	public class ChangeDoctypeBulkAction : BulkActionProvider {
		/// <summary>
		/// Each id is handled on its own. An InvalidOperationException is logged and the loop moves
		/// to the next id, while any other exception ends the whole run.
		/// </summary>
		public override void Execute(System.Collections.Generic.List<string> selected, BulkActionItem item, int userId) {
			foreach (var s in selected) {
				try {
					var document = ContextHelper.Services.ContentService.GetById(s.ToInt());
					ConvertDocument(document, Mapping, TargetDocTypeAlias, TemplateAlias, userId);
                    // The status message names the last document that was converted successfully.
                    item.StatusMessage = string.Format(TranslationHelper.Localize("bulkManager_ActionStatus_ChangeDoctype"), TranslationHelper.Localize("bulkManager_ChangeDoctypeDialog_Name"), document.Name);
                } catch (InvalidOperationException ex) {
					LogHelper.LogError<ChangeDoctypeBulkAction>(string.Format("Could not change the document type of {0}", s), ex);
				}
			}
		}

		public static void ConvertDocument(IContent document, List<PropertyMapping> mapping, String newDocumentTypeAlias, string template, int userId) {
			Dictionary<string, object> properties = new Dictionary<string, object>();
			// Published state is captured before any change so that a published document is
			// republished and a draft is only saved.
			bool publishedState = document.Published;
			var newContentType = ContextHelper.Services.ContentTypeService.GetContentType(newDocumentTypeAlias);
            // The template is replaced only when none is set or its alias differs.
            if (document.Template == null || document.Template.Alias != template) {
                document.Template = ContextHelper.Services.FileService.GetTemplate(template);
            }

            // All values are read before ChangeContentType, because properties missing from the
            // new type may no longer be readable afterward.
            foreach (var item in mapping) {
				var value = document.GetValue(item.Source.Alias);
				// Values are converted only when the aliases differ, so a same-alias mapping
				// copies the raw value even if the editors differ.
				if (!item.Source.Alias.Equals(item.Target.Alias)) {
					value = FieldConverterFactory.Instance.Parse(value, item.Source, item.Target, new FieldConverterOptions());
				}
				// Dictionary.Add throws if two source properties map to the same target alias.
				properties.Add(item.Target.Alias, value);
			}
			// The new type must be set before SetValue, so that the target aliases exist on the
			// document.
			document.ChangeContentType(newContentType);
			foreach (var keyValuePair in properties) {
				document.SetValue(keyValuePair.Key, keyValuePair.Value);
			}
			if (publishedState) {
                ApplicationContext.Current.Services.ContentService.SaveAndPublishWithStatus(document, userId, true);
            } else {
                ApplicationContext.Current.Services.ContentService.Save(document, userId, true);
            }
        }

		public override bool IsSupported {
			get {
				// The action is unavailable under a trial license.
				return !ProductLicense.Instance.IsTrial();
			}
		}

		public string SourceDocTypeAlias {
			get {
				return _sourceDocTypeAlias;
			}
			set {
				_sourceDocTypeAlias = value;
			}
		}

		public string TargetDocTypeAlias {
			get {
				return _targetDocTypeAlias;
			}
			set {
				_targetDocTypeAlias = value;
			}
		}

		public string TemplateAlias {
			get {
				return _templateAlias;
			}
			set {
				_templateAlias = value;
			}
		}
		/// <summary>
		/// Filled by the dialog controller's CreatePropertyMappings; each entry pairs a source
		/// property with its chosen target.
		/// </summary>
		public List<PropertyMapping> Mapping {
			get {
				return _mapping;
			}
			set {
				_mapping = value;
			}
		}
		private string _sourceDocTypeAlias;
		private string _targetDocTypeAlias;
		private string _templateAlias;
		private List<PropertyMapping> _mapping;
	}
}
