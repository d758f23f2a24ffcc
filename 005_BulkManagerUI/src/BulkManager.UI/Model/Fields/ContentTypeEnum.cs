/*
 * Flags enum of content kinds; Content is zero, and Image and Folder are single bits.
 */
using System;

namespace BulkManager.UI.Model.Fields
{
    [Flags]
    public enum ContentTypeEnum
    {
        Content = 0,
        Dictionary = 1,
        Media = 2,
        Other = 3,
        Image = 4,
        Folder = 8
    }
}
