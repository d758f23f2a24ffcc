/*
 * Drives the dialog that switches the document type of selected content items. Initialize stops
 * early when the selection spans several document types, and otherwise lists every other type as a
 * target. Update runs when the user picks a target and rebuilds the template choices and one
 * mapping dropdown per source property. Execute turns the final dialog state into a
 * ChangeDoctypeBulkAction and queues it. The model is the only state carried between calls, so
 * Execute depends on Update having set TargetDocumentTypeAlias and FieldMapping.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BulkManager.Core.BaseTypes;
using BulkManager.Core.Repositories.BulkActionQueue;
using BulkManager.Core.Repositories.Umbraco.DocumentType;
using BulkManager.Extensions.Extensions;
using BulkManager.Extensions.Helpers;
using BulkManager.Extensions.Model;
using BulkManager.Extensions.Providers.Attributes;
using BulkManager.UI.Attributes;
using BulkManager.UI.Controller;
using BulkManager.UI.TypeExtensions;
using Umbraco.Web.Mvc;

namespace BulkManager.Providers.BulkActionProviders.Content.ChangeContentType {

	[PluginController("bulkmanager")]
	[BulkManagerController]
	public class BulkManagerContentChangeDocTypeActionsDialogApiController : ActionDialogApiController<ChangeDoctypeDialogModel> {
		public override ChangeDoctypeDialogModel Execute(ChangeDoctypeDialogModel model) {
			model.UpdateUI = true;
			var bulkAction = new ChangeDoctypeBulkAction {
				SourceDocTypeAlias = model.SourceDocumentTypeAlias,
				TargetDocTypeAlias = model.TargetDocumentTypeAlias,
				TemplateAlias = model.Templates.SelectedItem,
				Mapping = CreatePropertyMappings(model)
			};
			// No content is converted here; the queue receives the action together with the dialog
			// id, the selected ids and the current user's id.
			BulkActionQueueRepository.Instance.Start(model.Id, bulkAction, model.SelectedItems, Security.GetUserId());
			return model;
		}
        public override ChangeDoctypeDialogModel Update(ChangeDoctypeDialogModel model) {
            // Rebuilding happens only when the target selection changed, so repeated Update calls
            // with the same target keep the user's mapping choices.
            if (model.TargetDocumentTypeAlias != model.TargetDoctype.SelectedItem) {
                model.TargetDocumentTypeAlias = model.TargetDoctype.SelectedItem;
                // Properties are fetched against the target alias, so each source property carries
                // the target properties it may be mapped to.
                var sourceProperties = DocumentTypeRepository.Instance.GetAllPropertiesForSelectedDocuments(model.SelectedItems.ToCsv(), model.TargetDocumentTypeAlias);
                var selectedTargetContentType = ContextHelper.Services.ContentTypeService.GetContentType(model.TargetDocumentTypeAlias);
                // Template choices are limited to those the target type allows, and the first one
                // is preselected.
                model.Templates.AddOptionsAndSelectFirst(selectedTargetContentType.AllowedTemplates.Select(o => o.Alias));
                // Mappings built for the previous target are discarded.
                model.FieldMapping = new FieldMapping();
                foreach (var sourceProperty in sourceProperties) {


					var option = new DropDownSelectorModel();
					// The ignore option has no Name and no Bag, so picking it leaves SelectedItem
					// empty and CreatePropertyMappings skips that row.
					option.DropDownItems.Add(new NameValue { Value = TranslationHelper.Localize("bulkManager_ChangeDoctypeDialog_DropdownIgnore") });
					foreach (var item in sourceProperty.AllowedTargetProperties) {
						option.DropDownItems.Add(new NameValue {
							Name = item.Alias,	// the mapping
							Value = item.Name,		// what is shown in lists / labels
							Bag = new Dictionary<string, object> { { "Editor", item.PropertyEditorAlias } }
                        });
                    }
					// Preselects the first target property whose editor matches the source editor,
					// for example a text source maps to the first text target. When nothing
					// matches, the result is null, which behaves like ignore. The null check on
					// Bag excludes the ignore option.
					option.SelectedItem = option.DropDownItems.FirstOrDefault(a => a.Bag != null && Equals(a.Bag["Editor"], sourceProperty.PropertyEditorAlias))?.Name;

                    model.FieldMapping.Items.Add(new FieldMappingItem {
                        SourcePropertyAlias = sourceProperty.Alias,
                        SourcePropertyName = sourceProperty.Name,
                        TargetField = option
                    });
                }
            }
            return model;
        }

		public override ChangeDoctypeDialogModel Initialize(System.Collections.Generic.List<string> selectedItems) {
			var action = new ChangeDoctypeBulkAction();
			ChangeDoctypeDialogModel model = new ChangeDoctypeDialogModel {
				PageName = TranslationHelper.Localize(action.NameKey),
				Intro = TranslationHelper.Localize(action.IntroKey),
				SelectedItems = selectedItems
			};
			// With mixed types no single mapping applies, so the dialog shows only a validation
			// message and no targets.
			if (DocumentTypeRepository.Instance.SelectionHasMultipleDocTypes(selectedItems.ToCsv())) {
				model.MultipleSourceDoctypes = true;
				model.HideOk = true; // when more than 1 doctype is selected, we do not show the OK button
				model.ValidationMessages.Add(TranslationHelper.Localize("bulkManager_ChangeDoctypeDialog_ValidationSelectedItems"));
				return model;
			}

			// The selection holds one type at this point, so the first item's type stands for all
			// of them.
			var selectedContent = ContextHelper.Services.ContentService.GetById(selectedItems.First().ToInt());

			model.SourceDocumentTypeAlias = selectedContent.ContentType.Alias;
            // Targets are sorted by display name, and the alias is kept in Name so it becomes
            // SelectedItem.
            foreach (var docType in DocumentTypeRepository.Instance.GetAllExcept(model.SourceDocumentTypeAlias.ToList()).OrderBy(o => o.Name)) {
                model.TargetDoctype.DropDownItems.Add(new NameValue {
                    Name = docType.Alias,
                    Value = docType.Name
                });
            }
            return model;
		}

		/// <summary>
		/// Re-reads the source properties so that mappings use full property objects rather than
		/// the aliases posted back in the model.
		/// </summary>
		private List<PropertyMapping> CreatePropertyMappings(ChangeDoctypeDialogModel model) {
			var result = new List<PropertyMapping>();
			var sourceProperties = DocumentTypeRepository.Instance.GetAllPropertiesForSelectedDocuments(model.SelectedItems.ToCsv(), model.TargetDocumentTypeAlias);
			foreach (var item in model.FieldMapping.Items) {
				// Rows left on ignore or never matched are skipped, so those source values are not
				// carried over.
				if (!String.IsNullOrWhiteSpace(item.TargetField.SelectedItem)) {
					// A source alias that is no longer among the fetched properties is dropped
					// silently.
					var sourceProperty = sourceProperties.SingleOrDefault(m => m.Alias == item.SourcePropertyAlias);
					if (sourceProperty != null) {
						var selectedTargetProp = sourceProperty.AllowedTargetProperties.SingleOrDefault(m => m.Alias == item.TargetField.SelectedItem);
						result.Add(new PropertyMapping(sourceProperty, selectedTargetProp));
					}
				}
			}
			return result;
		}
	}
}
