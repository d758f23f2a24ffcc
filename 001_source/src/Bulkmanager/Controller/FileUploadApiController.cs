/*
 * Stores one uploaded file in a named subfolder of the bulk manager temp folder and returns the
 * FileModel. IsInsideFolder checks both the folder and the final file path, and Upload answers 400
 * when either resolves outside its parent.
 */
using System.IO;
using System.Net;
using System.Net.Http;
using System.Web;
using System.Web.Http;
using Bulkmanager.Model.Dashboard;
using BulkManager.Core;
using BulkManager.UI.Attributes;
using Umbraco.Web.Mvc;
using Umbraco.Web.WebApi;

namespace Bulkmanager.Controller {
  [BulkManagerController]
  [PluginController("bulkmanager")]
  public class FileUploadApiController : UmbracoAuthorizedApiController {

	[HttpPost]
	public HttpResponseMessage Upload() {
	  //Setup model
	  var model = new FileModel { TempFolder = HttpContext.Current.Request.Form["folderName"] };
	  var uniqueFileName = System.Guid.NewGuid().ToString();

	  //Create folder
      var tempRootPath = HttpContext.Current.Server.MapPath(Constants.FileLocations.BulkManagerTempFolder);
      var folderPath = HttpContext.Current.Server.MapPath($"{Constants.FileLocations.BulkManagerTempFolder}{model.TempFolder}/");
	  if (!IsInsideFolder(folderPath, tempRootPath)) {
		return Request.CreateResponse(HttpStatusCode.BadRequest);
	  }
	  if (!Directory.Exists(folderPath)) {
        Directory.CreateDirectory(folderPath);
	  }
	  // With no file posted, the folder is still created and the model comes back with FileName
	  // and UniqueFileName unset.
	  if (HttpContext.Current.Request.Files.Count > 0) {
		var file = HttpContext.Current.Request.Files[0];
		model.FileName = file.FileName;
		// Path.GetFileName drops any client path, and the GUID prefix keeps same-named uploads
		// apart, e.g. "report.csv" becomes "{guid}report.csv".
		model.UniqueFileName = $"{uniqueFileName}{Path.GetFileName(file.FileName)}";
		var fileSavePath = Path.Combine(folderPath, model.UniqueFileName);
		if (!IsInsideFolder(fileSavePath, folderPath)) {
		  return Request.CreateResponse(HttpStatusCode.BadRequest);
		}
		file.SaveAs(fileSavePath);
	  }

	  return Request.CreateResponse(HttpStatusCode.OK, model);
	}

	private static bool IsInsideFolder(string path, string folder) {
	  var separator = Path.DirectorySeparatorChar.ToString();
	  // Both paths are resolved and given one trailing separator, so "temp\ab\" is not inside
	  // "temp\a\" while the folder itself counts as inside.
	  var fullPath = Path.GetFullPath(path).TrimEnd(Path.DirectorySeparatorChar) + separator;
	  var fullFolder = Path.GetFullPath(folder).TrimEnd(Path.DirectorySeparatorChar) + separator;
	  return fullPath.StartsWith(fullFolder, System.StringComparison.OrdinalIgnoreCase);
	}
  }
}
