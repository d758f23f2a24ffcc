/*
 * Backs the bulk manager backoffice screens with authorized Web API endpoints for the main
 * overview, the dashboard, the export dialog and the column picker. The main screen starts with
 * Initialize, which resolves a provider from the route id, restores a saved search if one is named
 * and may run Search at once. Filter-row, search and save calls then post the whole
 * BulkManagerModel back and return it updated. Export runs in two requests: Export caches the
 * posted model under a new key, and DoExport later reads that key, reruns the search and writes
 * the file. Every controller shares the "bulkmanager" plugin route and the same controller
 * attribute.
 */
using System;
using System.Data;
using System.Linq;
using System.Web.Http;
using BulkManager.Core.BaseTypes;
using BulkManager.Core.Extensions;
using BulkManager.Core.Helpers;
using BulkManager.Core.Repositories.BulkActions;
using BulkManager.Core.Repositories.BulkManager;
using BulkManager.Extensions.Extensions;
using BulkManager.Extensions.Helpers;
using BulkManager.Extensions.Providers.BulkManager;
using BulkManager.Extensions.Providers.Filter;
using BulkManager.Providers.Extensions;
using BulkManager.UI.Attributes;
using BulkManager.UI.TypeExtensions;
using Bulkmanager.Extensions;
using Bulkmanager.Model;
using Bulkmanager.Model.Dashboard;
using Dashboard = Bulkmanager.Model.Dashboard;
using System.Collections.Generic;
using System.IO;
using BulkManager.Core;
using BulkManager.Extensions.Providers.BulkAction;
using BulkManager.UI.JSONConverters;
using Newtonsoft.Json;
using Umbraco.Web.Editors;
using Umbraco.Web.Mvc;
using Umbraco.Web.WebApi;

namespace Bulkmanager.Controller
{
    [PluginController("bulkmanager")]
    [BulkManagerController]
    public class BulkManagerApiController : UmbracoAuthorizedApiController
    {
        /// <summary>
        /// Builds the first model for a provider or a saved search. Failures inside the try end up
        /// as messages on the model, not as an HTTP error.
        /// </summary>
        [HttpGet]
        public BulkManagerModel Initialize(string id)
        {
            // The id packs the provider and an optional saved-state id around a "__" separator.
            // For example "members__<guid>" gives provider "members" and that guid, while
            // "members" or "members__" gives only the provider.
            var idParts = id.Split(new[] { "__" }, StringSplitOptions.RemoveEmptyEntries);
            var providerId = idParts[0];
            // Guid.Empty stands for "no saved search", and SetPath and CopyToModel both test for
            // it.
            var stateId = idParts.Length > 1 ? idParts[1].ToGuid() : Guid.Empty;

            var returnModel = new BulkManagerModel(providerId)
            {
                PageName = TranslationHelper.Localize("bulkManagerGeneral/title"),
                AllowRecordCountChange = true,
                ShowProOptions = !ProductLicense.Instance.IsTrial()
            };

            try
            {
                // find by id
                var bulkManagerProvider = SingleTon<BulkManagerRepository>.Instance.Single(providerId);
                // An unknown provider returns early with a validation message and no columns,
                // filter options or actions.
                if (bulkManagerProvider == null)
                {
                    returnModel.ValidationMessages.Add(TranslationHelper.Localize("bulkManagerGeneral/unknownProvider"));
                    return returnModel;
                }
                returnModel.Path = new[] { "-1", "bulkmanager", string.Format("bulkmanagerprovider-{0}", bulkManagerProvider.Id) };
                returnModel.Columns = bulkManagerProvider.GetColumns();
                // The columns and filter options must be filled before CopyToModel, because
                // merging a saved state only updates entries that already exist here.
                returnModel.Filter = bulkManagerProvider.EnsureFilter(returnModel.Filter);
                returnModel.BulkActions = SingleTon<BulkActionProviderRepository>.Instance.GetAll(bulkManagerProvider.Id);

                // Replaces the path set above with one that also has a saved-item node when
                // stateId is not empty.
                returnModel.SetPath(providerId, stateId);
                // May switch ShowDataDirectly on from the saved state, which the next check relies
                // on.
                returnModel = returnModel.CopyToModel(stateId);

                if (returnModel.ShowDataDirectly)
                {
                    // The saved search asked for its data on load, so the first response already
                    // holds the first page of results.
                    return Search(returnModel);
                }
            }
            catch (Exception ex)
            {
                returnModel.AddExceptionMessage(ex);
            }

            return returnModel;
        }

        [HttpPost]
        public BulkManagerFilter AddFilterRow(BulkManagerFilter model)
        {
            // Finds the provider by the alias the client sends back in the filter, then refreshes
            // the filter's options before a new empty row is appended for the user to fill in.
            var provider = SingleTon<BulkManagerRepository>.Instance.Single(model.BulkManagerProviderAlias);            

            model = provider.EnsureOptions(model);

            model.FilterItems.Add(new BulkManager.Extensions.Model.Filter.BulkmanagerFilterItemVm());

            return model;
        }

        [HttpPost]
        public BulkManagerFilter UpdateFilterRow(BulkManagerFilter model)
        {
            // Options are refreshed before UpdateRow so that the row is rebuilt against the
            // provider's current filter options.
            var provider = SingleTon<BulkManagerRepository>.Instance.Single(model.BulkManagerProviderAlias);

            model = provider.EnsureOptions(model);
            model = model.UpdateRow();

            return model;
        }

        [HttpPost]
        public BulkManagerModel Search(BulkManagerModel model)
        {
            try
            {
                if (ProductLicense.Instance.IsValid())
                {
                    // Gets every match, sorted, before paging, so the total below counts all
                    // records and not just one page.
                    var result = SingleTon<BulkManagerRepository>.Instance.Search(model.ProviderId, model.Filter.FilterItems.ToFilterItems(), model.Columns, model.OrderByProperty, model.OrderByDirection);
                    
                    model.Paging.RecordCount = result.Count();
                    model.BulkActions = SingleTon<BulkActionProviderRepository>.Instance.GetAll(model.ProviderId);
                    
                    if (result.Count() > 0)
                    {
                        // Paging is applied after sorting. For example, Start 20 with
                        // RecordsPerPage 10 keeps records 21 to 30, which are then shaped into a
                        // table with the requested columns.
                        model.Data = result
                            .Skip(model.Paging.Start)
                            .Take(model.Paging.RecordsPerPage)
                            .CopyToDataTable(model.Columns);
                    }
                    else
                    {
                        // An empty table rather than null, so the client always receives a Data
                        // value after a search.
                        model.Data = new DataTable();
                    }

                    model.ShowSearchResult = true;
                }

            }
            catch (Exception ex)
            {
                model.AddExceptionMessage(ex);
            }

            return model;
        }

        [HttpGet]
        public LicenseModel LicenseInfo()
        {
            return new LicenseModel
            {
                LicenseError = !ProductLicense.Instance.IsValid(),
                TrialLicense = ProductLicense.Instance.IsTrial(),
                LicenseMessage = ProductLicense.Instance.IsTrial() ? ContextHelper.Services.TextService.Localize("bulkManagerGeneral/trialModeMessage") : ProductLicense.Instance.GetInvalidLicenseMessage()
            };
        }

        [HttpPost]
        public BulkManagerModel Save(BulkManagerModel model)
        {
            try
            {
                if (string.IsNullOrEmpty(model.SaveAs))
                {
                    model.ValidationMessages.Add(ContextHelper.Services.TextService.Localize("bulkManagerSave/nameRequired"));
                }
                else if (!ProductLicense.Instance.IsTrial())
                {
                    // A first save gets a new id, and later saves of the same model reuse it.
                    if (model.Id == Guid.Empty)
                    {
                        model.Id = Guid.NewGuid();
                    }

                    StateHelper.PersistState(model.ToStateModel());
                    // After saving, the path points at the saved-item node so the tree can
                    // highlight it.
                    model.SetPath(model.ProviderId, model.Id);

                    model.ShowSavedNotification();
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and also returned as messages, so the client still gets the
                // model back.
                LogHelper.LogError<BulkManagerApiController>("Error on save of state", ex);
                model.AddExceptionMessage(ex);
            }

            return model;
        }
    }

    [PluginController("bulkmanager")]
    [BulkManagerController]
    public class BulkManagerDashboardApiController : UmbracoAuthorizedApiController
    {
        [HttpGet]
        public DashboardModel Initialize()
        {
            var returnModel = new DashboardModel
            {
                ShowLicenseDashboard = ProductLicense.Instance.IsTrial(),
                PageName = TranslationHelper.Localize("bulkManagerGeneral/title"),
                Path = new[] { "-1", "bulkmanager", "bulkmanager" }
            };

            if (!ProductLicense.Instance.IsValid())
            {
                returnModel.ShowLicenseDashboard = true;
                returnModel.ValidationMessages.Add(ProductLicense.Instance.GetInvalidLicenseMessage());
            }

            return returnModel;
        }

        [HttpPost]
        public UploadLicenseModel ProcessLicense(Dashboard.FileModel fileModel)
        {
            var result = new UploadLicenseModel();

            var fileOnDisk = fileModel.GetFileOnDisk();
            // This is an ordinal comparison, so a name ending in ".LIC" is rejected.
            if (!fileOnDisk.EndsWith(".lic"))
            {
                result.ValidationMessages.Add("Uploaded file is not a license file");
                result.NotificationStatus.Header = "Error";
                result.NotificationStatus.Description = "Uploaded file is not a license file";
                result.NotificationStatus.IsError = true;
            }
            else
            {
                var savePath = "~/bin/bulkmanager.lic";

                // File.Move throws if the target already exists, so an existing license is deleted
                // first.
                if (File.Exists(IOHelper.MapPath(savePath)))
                {
                    File.Delete(IOHelper.MapPath(savePath));
                }

                File.Move(fileOnDisk, IOHelper.MapPath(savePath));

                result.NotificationStatus.Header = "Uploaded";
                result.NotificationStatus.Description = "The license file is uploaded";

                // Called only after the new file is in place, so later license checks are not
                // answered from earlier cached results.
                ProductLicense.ResetCache();
            }

            return result;
        }
    }
    /// <summary>
    /// Export uses two calls, so the file download can be a plain GET that carries only a key.
    /// </summary>
    [PluginController("bulkmanager")]
    [BulkManagerController]
    public class BulkManagerExportApiController : UmbracoAuthorizedApiController
    {
        [HttpPost]
        public ExportModel Initialize(ExportModel model)
        {
            model.PageName = TranslationHelper.Localize("bulkManagerExportDialog/name");
            model.Intro = TranslationHelper.Localize("bulkManagerExportDialog/intro");
            model.ExportFormat.DropDownItems.Add(new BulkManager.Extensions.Model.NameValue { Name = "excel", Value = TranslationHelper.Localize("bulkManagerExportDialog/exportFormatExcel") });
            model.ExportFormat.DropDownItems.Add(new BulkManager.Extensions.Model.NameValue { Name = "csv", Value = TranslationHelper.Localize("bulkManagerExportDialog/exportFormatCsv") });
            // Both formats are added first so that there is an item for SelectFirst to pick.
            model.ExportFormat.SelectFirst();

            return model;
        }

        [HttpPost]
        public string Export(ExportModel model)
        {
            // The new guid is the only handle to the cached model, and the client must pass it to
            // DoExport.
            var groupId = Guid.NewGuid().ToString();
            CachingHelper.AddToCache(model, string.Format("memberexport-{0}", groupId));

            return groupId;
        }

        [HttpGet]
        public void DoExport(string id)
        {
            // The id arrives as a JSON string literal, so it still has its quotes, and these are
            // stripped here before the cache key is built.
            id = JsonConvert.DeserializeObject<string>(id);
            ExportModel model = CachingHelper.GetFromCache<ExportModel>(string.Format("memberexport-{0}", id));
            if (model == null)
            {
                // asked for again, or expired
                throw new HttpResponseException(System.Net.HttpStatusCode.NotFound);
            }

            // Reruns the same search as Search but without paging, so every matching record is
            // exported.
            var result = SingleTon<BulkManagerRepository>.Instance.Search(model.ProviderId, model.Filter.FilterItems.ToFilterItems(), model.Columns, model.OrderByProperty, model.OrderByDirection);

            // The entry is removed once the search has run, so each key produces a single export.
            CachingHelper.RemoveFromCache(string.Format("memberexport-{0}", id));

            // Rows are rendered in Export mode, unlike the on-screen table, and ExportHelper
            // writes them in the chosen format.
            SingleTon<ExportHelper>.Instance.Export(result.CopyToDataTable(model.Columns, BulkManager.Extensions.Providers.FieldProvider.RenderType.Export), model.ExportFormat.SelectedItem, model.Columns);
        }
    }

    [PluginController("bulkmanager")]
    [BulkManagerController]
    public class BulkManagerSelectColumnsDialogApiController : UmbracoAuthorizedApiController
    {
        [HttpPost]
        public SelectColumnsDialogModel Initialize(List<ColumnInfo> columns)
        {
            var returnModel = new SelectColumnsDialogModel { Columns = new BulkManager.UI.Model.Fields.CheckBoxItemsModel(), PageName = TranslationHelper.Localize("bulkManagerColumnSelector/selectColumns"), Original = columns };

            foreach (var column in columns)
            {
                returnModel.Columns.ListItems.Add(new BulkManager.UI.Model.Fields.ListItem { Name = column.Alias, Value = column.Name, Column = 1, Selected = column.Selected, ShowTitle = column.DynamicType });
            }

            returnModel.Columns.SetColumns(1);
            return returnModel;
        }

        [HttpPost]
        public SelectColumnsDialogModel Update(SelectColumnsDialogModel model)
        {
            // At least one column must stay selected. Otherwise Original is returned untouched
            // along with a message.
            if (!model.Columns.ListItems.Any(c => c.Selected))
            {
                model.ValidationMessages.Add(TranslationHelper.Localize("bulkManagerColumnSelector/selectColumnsValidationMessage"));
                return model;
            }

            foreach (var column in model.Original)
            {
                // Matches checkboxes to columns by alias. A column with no matching checkbox ends
                // up unselected.
                var listItem = model.Columns.ListItems.FirstOrDefault(c => c.Name.Equals(column.Alias));
                column.Selected = listItem != null && listItem.Selected;
            }

            // Tells the client to apply the changed Original columns.
            model.UpdateUI = true;

            return model;
        }
    }
}
