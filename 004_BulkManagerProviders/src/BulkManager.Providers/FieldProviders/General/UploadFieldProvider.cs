/*
 * Converts an upload or image-cropper property value for a Bulk Manager grid. A JSON value is
 * first reduced to its "src" entry. Exports then receive that plain value. Display renders get a
 * serialized DisplayUrl for the record id, typed "image" when the path passes IsImage and "file"
 * otherwise. Blank values come back unchanged.
 */
using BulkManager.Core.Helpers;
using BulkManager.Providers.FieldProviders.Models;
using Newtonsoft.Json;

using BulkManager.Extensions.Extensions;
using BulkManager.Extensions.Providers.FieldProvider;
using BulkManager.Providers.Helpers;

namespace BulkManager.Providers.FieldProviders.General
{
	[FieldProvider(PropertyEditorAlias = "Umbraco.ImageCropper", Priority = FieldProviderPrio.High)]
	[FieldProvider(PropertyEditorAlias = "Umbraco.UploadField", Priority = FieldProviderPrio.High)]
	public class UploadFieldProvider : IFieldProvider
	{
        public object Parse(object value, int id, FieldProviderOptions fieldProviderOptions)
		{
            // This runs before the export check, so exports also get the extracted path rather
            // than the JSON.
            if (value.AsString().IsJSON())
                value = value.AsString().GetValue("src");

			if (fieldProviderOptions.RenderType == RenderType.Export)
				return value;
            
            if (!string.IsNullOrWhiteSpace(value.AsString()) && value.AsString().IsImage())
                return JsonConvert.SerializeObject(new DisplayUrl
				{
					Id = id,
                    Title = value.AsString(),
                    Url = value.AsString(),
                    Caption = value.AsString("src"),
					Type = "image"
                });

            if (!string.IsNullOrWhiteSpace(value.AsString()))
                return JsonConvert.SerializeObject(new DisplayUrl
				{
					Id = id,
                    Title = value.AsString(),
                    Url = value.AsString(),
                    Caption = value.AsString("src"),
					Type = "file"
				});

            return value;
        }
	}
}
