namespace BulkManager.Extensions.Providers.FieldProvider
{
    public enum RenderType
    {
        Page,
        Export,
        RawValue = Export,
        ExcelSheet = Export
    }
}
