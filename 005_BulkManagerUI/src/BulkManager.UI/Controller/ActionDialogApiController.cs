/*
 * Base Web API controller for action dialogs, generic over a DialogPageModel type. Subclasses
 * supply Initialize, which builds the model from the selected item ids, and Execute. Update and
 * Validate return the model unchanged by default. Cancel and GetStatus work through the shared
 * bulk action queue, keyed by the model's Id.
 */
using System.Collections.Generic;
using System.Web.Http;
using BulkManager.Core.BaseTypes;
using BulkManager.Core.Models;
using BulkManager.Core.Repositories.BulkActionQueue;
using BulkManager.UI.Model;
using Umbraco.Web.WebApi;

namespace BulkManager.UI.Controller
{
    public abstract class ActionDialogApiController<T> : UmbracoAuthorizedApiController where T : DialogPageModel
    {
        public abstract T Initialize(List<string> selectedItems);

        public abstract T Execute(T model);

        [HttpPost]
        public virtual T Update(T model)
        {
            return model;
        }

        [HttpPost]
        public virtual T Validate(T model)
        {
            return model;
        }

        [HttpPost]
        public virtual T Cancel(T model)
        {
            // delete item
            SingleTon<BulkActionQueueRepository>.Instance.RemoveItemFromQueue(model.Id);
            // The queue entry is removed before the model is marked finished. UpdateUI and the
            // localized cancel message tell the client to refresh.
            model.Finished = true;
            model.UpdateUI = true;
            model.StatusMessage = Extensions.Helpers.TranslationHelper.Localize("bulkManagerGeneral/actionCanceled");
            return model;
        }

        [HttpPost]
        public virtual T GetStatus(T model)
        {
            // For polling, Finished and StatusMessage are copied from the queue's progress for
            // this Id, and UpdateUI is always set.
            BulkActionStatus status = SingleTon<BulkActionQueueRepository>.Instance.GetProgress(model.Id);
            model.Finished = status.Finished;
            model.UpdateUI = true;
            model.StatusMessage = status.StatusMessage;
            return model;
        }
    }
}
