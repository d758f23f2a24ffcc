/*
 * Resolves a media picker value, read as a Udi, to the media file name through MediaHelper, and
 * uses its "src" entry when that name is JSON. Export returns the file name; display returns a
 * JSON link object typed "image" or "file" by MediaHelper.IsImage. Blank values are returned
 * unchanged.
 */
using BulkManager.Core.Helpers;
using BulkManager.Extensions.Extensions;
using BulkManager.Extensions.Providers.FieldProvider;
using BulkManager.Providers.FieldProviders.Models;
using Newtonsoft.Json;

namespace BulkManager.Providers.FieldProviders.General
{
    [FieldProvider(PropertyEditorAlias = "Umbraco.MediaPicker2", Priority = FieldProviderPrio.Low)]
    public class MediaPickerFieldProvider : IFieldProvider
    {
        public object Parse(object value, int id, FieldProviderOptions fieldProviderOptions)
        {
            if (!string.IsNullOrWhiteSpace(value.AsString()))
            {
                string fileName = MediaHelper.GetUmbracoMediaFileName(UdiHelper.GetGUIDFromUDI(value.AsString()));
                if (JSONHelper.IsJSON(fileName))
                {
                    fileName = JSONHelper.GetValue(fileName, "src");
                }
                if (fieldProviderOptions.RenderType == RenderType.Export)
                {
                    value = fileName;
                }
                else
                {
                    // The initializer is evaluated before value is reassigned, so Title and
                    // Caption are read from the original Udi text, not from the file name.
                    value = JsonConvert.SerializeObject(new DisplayUrl
                    {
                        Id = id,
                        Title = value.AsString(),
                        Url = fileName,
                        Caption = value.AsString("src"),
                        Type = MediaHelper.IsImage(fileName) ? "image" : "file"
                    });
                }
            }
            return value;
        }
    }
}
