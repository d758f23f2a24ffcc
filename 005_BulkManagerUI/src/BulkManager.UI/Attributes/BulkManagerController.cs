/*
 * Web API action filter that prepares page models before and after each action. Before the action
 * runs, each PageModel argument has its validation messages cleared and is passed to
 * PropertyEditorService.SetProperties. The model is then checked against its data annotations, and
 * each error message is added to ValidationMessages. After the action, a PageModel returned as
 * response content is marked as a postback, gets its Umbraco property collection set and has its
 * labels localized. This after-step runs only when ProductLicense reports valid.
 */
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Net.Http;
using System.Web.Http.Controllers;
using System.Web.Http.Filters;
using BulkManager.Core.BaseTypes;
using BulkManager.UI.Model;
using BulkManager.UI.Model.Fields;
using BulkManager.UI.Model.Overview;
using BulkManager.UI.Services.UI;
using BulkManager.UI.TypeExtensions;
using BulkManager.Core;

namespace BulkManager.UI.Attributes
{
    public class BulkManagerController : ActionFilterAttribute
    {
        public override void OnActionExecuting(HttpActionContext actionContext)
        {
            foreach (var model in actionContext.ActionArguments.Values.Where(v => v is PageModel))
            {
                var pageModel = model as PageModel;
                // The Where clause already keeps only PageModel values, so this check only guards
                // the cast.
                if (pageModel != null)
                {
                    // Clearing first stops messages from an earlier round from piling up with this
                    // round's results.
                    pageModel.ValidationMessages.Clear();
                    // Validation runs after this call, so it checks the model as SetProperties
                    // leaves it.
                    SingleTon<PropertyEditorService>.Instance.SetProperties(pageModel);

					// validate
					ValidationContext context = new ValidationContext(pageModel, null, null);
				    System.Collections.Generic.List<ValidationResult> results = new System.Collections.Generic.List<ValidationResult>();
				    // Passing true checks every property's attributes, not just Required ones. The
				    // returned bool is ignored, so failures reach the client only as messages.
				    Validator.TryValidateObject(pageModel, context, results, true);
					foreach (var result in results)
					{
						pageModel.ValidationMessages.Add(result.ErrorMessage);
					}
				}

            }
        }

        public override void OnActionExecuted(HttpActionExecutedContext actionExecutedContext)
        {
            PageModel pageModel = null;
            // pageModel stays null when there is no response or its content is not a PageModel,
            // and then the block below is skipped.
            actionExecutedContext.Response?.TryGetContentValue(out pageModel);
            if (pageModel != null && ProductLicense.Instance.IsValid())
            {
                pageModel.IsPostBack = true;
                SingleTon<PropertyEditorService>.Instance.SetUmbPropertyCollection(pageModel);
                pageModel.LocalizeLabels();
                ISelectAllOverview selectAllOverview = pageModel as ISelectAllOverview;
                if (selectAllOverview != null)
                {
                    // Every overview that goes back to the client carries SelectAll as false.
                    selectAllOverview.SelectAll = false;
                }
            }
        }
    }
}
