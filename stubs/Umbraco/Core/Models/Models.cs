// Stand-in for Umbraco 7's models (Umbraco.Core.Models): documents, media, members and their types,
// properties, templates, member groups, dictionary items, languages, users. Plain objects that the
// stand-in services load from and save to Umbraco's tables.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Semver;
using Umbraco.Core.Models.Membership;

namespace Umbraco.Core.Models
{
    /// <summary>cmsDataType.dbType: the cmsPropertyData column a value is stored in.</summary>
    public enum DataTypeDatabaseType
    {
        Ntext,
        Nvarchar,
        Integer,
        Date,
        Decimal
    }

    public class PropertyType
    {
        public int Id { get; set; }
        public string Alias { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string PropertyEditorAlias { get; set; }
        public int DataTypeDefinitionId { get; set; }
        public DataTypeDatabaseType DataTypeDatabaseType { get; set; }
        public int SortOrder { get; set; }
    }

    public class Property
    {
        public Property(PropertyType propertyType)
        {
            PropertyType = propertyType;
        }

        public PropertyType PropertyType { get; }
        public string Alias => PropertyType.Alias;
        public object Value { get; set; }
    }

    public class PropertyCollection : KeyedCollection<string, Property>
    {
        public PropertyCollection() : base(StringComparer.InvariantCultureIgnoreCase)
        {
        }

        /// <summary>The property with this alias, or null.</summary>
        public new Property this[string propertyTypeAlias]
        {
            get { return Contains(propertyTypeAlias) ? base[propertyTypeAlias] : null; }
        }

        protected override string GetKeyForItem(Property item)
        {
            return item.Alias;
        }
    }

    public interface IContentTypeBase
    {
        int Id { get; }
        Guid Key { get; }
        string Alias { get; }
        string Name { get; }
        string Icon { get; }
        IEnumerable<PropertyType> PropertyTypes { get; }
        IEnumerable<PropertyType> CompositionPropertyTypes { get; }
    }

    public interface IContentType : IContentTypeBase
    {
        IEnumerable<ITemplate> AllowedTemplates { get; }
        ITemplate DefaultTemplate { get; }
    }

    public interface IMediaType : IContentTypeBase
    {
    }

    public interface IMemberType : IContentTypeBase
    {
    }

    public class ContentTypeBase : IContentTypeBase
    {
        public ContentTypeBase()
        {
            PropertyTypes = new List<PropertyType>();
        }

        public int Id { get; set; }
        public Guid Key { get; set; }
        public string Alias { get; set; }
        public string Name { get; set; }
        public string Icon { get; set; }
        public List<PropertyType> PropertyTypes { get; set; }
        IEnumerable<PropertyType> IContentTypeBase.PropertyTypes => PropertyTypes;
        /// <summary>
        /// Gives only this type's own property types, so a document built here gets no properties
        /// from compositions. Umbraco's CompositionPropertyTypes also returns the property types of
        /// the content types it is composed of.
        /// </summary>
        public IEnumerable<PropertyType> CompositionPropertyTypes => PropertyTypes;
    }

    public class ContentType : ContentTypeBase, IContentType
    {
        public ContentType()
        {
            AllowedTemplates = new List<ITemplate>();
        }

        public IEnumerable<ITemplate> AllowedTemplates { get; set; }
        public ITemplate DefaultTemplate { get; set; }
    }

    public class MediaType : ContentTypeBase, IMediaType
    {
    }

    public class MemberType : ContentTypeBase, IMemberType
    {
    }

    public interface ITemplate
    {
        int Id { get; }
        string Alias { get; }
        string Name { get; }
    }

    public class Template : ITemplate
    {
        public int Id { get; set; }
        public string Alias { get; set; }
        public string Name { get; set; }
    }

    public interface IContentBase
    {
        int Id { get; }
        Guid Key { get; }
        string Name { get; set; }
        int ParentId { get; set; }
        int Level { get; set; }
        string Path { get; set; }
        int SortOrder { get; set; }
        int CreatorId { get; set; }
        DateTime CreateDate { get; set; }
        DateTime UpdateDate { get; set; }
        bool Trashed { get; }
        int ContentTypeId { get; }
        PropertyCollection Properties { get; }
        object GetValue(string propertyTypeAlias);
        T GetValue<T>(string propertyTypeAlias);
        void SetValue(string propertyTypeAlias, object value);
    }

    public abstract class ContentBase : IContentBase
    {
        protected ContentBase(IContentTypeBase contentType)
        {
            Properties = new PropertyCollection();
            SetContentType(contentType);
        }

        public int Id { get; set; }
        public Guid Key { get; set; }
        public string Name { get; set; }
        public int ParentId { get; set; }
        public int Level { get; set; }
        public string Path { get; set; }
        public int SortOrder { get; set; }
        public int CreatorId { get; set; }
        public DateTime CreateDate { get; set; }
        public DateTime UpdateDate { get; set; }
        public bool Trashed { get; set; }
        public int ContentTypeId { get; private set; }
        public PropertyCollection Properties { get; }

        public object GetValue(string propertyTypeAlias)
        {
            var property = Properties[propertyTypeAlias];
            return property != null ? property.Value : null;
        }

        public T GetValue<T>(string propertyTypeAlias)
        {
            var value = GetValue(propertyTypeAlias);
            if (value == null) return default(T);
            if (value is T) return (T)value;
            // When Convert.ChangeType cannot turn the value into T, this throws. Umbraco converts
            // through TryConvertTo instead and returns default(T) when that conversion fails.
            return (T)Convert.ChangeType(value, Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T), System.Globalization.CultureInfo.InvariantCulture);
        }

        public void SetValue(string propertyTypeAlias, object value)
        {
            var property = Properties[propertyTypeAlias];
            if (property == null)
            {
                throw new InvalidOperationException(string.Format("No property type exists with the specified alias: {0}", propertyTypeAlias));
            }
            property.Value = value;
        }

        /// <summary>Sets the type, keeping the values of properties whose alias the new type also has.</summary>
        protected void SetContentType(IContentTypeBase contentType)
        {
            ContentTypeId = contentType.Id;
            var old = Properties.ToDictionary(p => p.Alias, p => p.Value, StringComparer.InvariantCultureIgnoreCase);
            Properties.Clear();
            foreach (var propertyType in contentType.CompositionPropertyTypes)
            {
                object value;
                Properties.Add(new Property(propertyType) { Value = old.TryGetValue(propertyType.Alias, out value) ? value : null });
            }
        }
    }

    public interface IContent : IContentBase
    {
        bool Published { get; set; }
        Guid Version { get; set; }
        IContentType ContentType { get; }
        ITemplate Template { get; set; }
        void ChangeContentType(IContentType contentType);
    }

    public class Content : ContentBase, IContent
    {
        public Content(IContentType contentType) : base(contentType)
        {
            ContentType = contentType;
        }

        public bool Published { get; set; }
        public Guid Version { get; set; }
        public IContentType ContentType { get; private set; }
        public ITemplate Template { get; set; }

        public void ChangeContentType(IContentType contentType)
        {
            ContentType = contentType;
            SetContentType(contentType);
        }
    }

    public interface IMedia : IContentBase
    {
        IMediaType ContentType { get; }
    }

    public class Media : ContentBase, IMedia
    {
        public Media(IMediaType contentType) : base(contentType)
        {
            ContentType = contentType;
        }

        public Guid Version { get; set; }
        public IMediaType ContentType { get; }
    }

    public interface IMember : IContentBase
    {
        string Username { get; set; }
        string Email { get; set; }
        IMemberType ContentType { get; }
    }

    public class Member : ContentBase, IMember
    {
        public Member(IMemberType contentType) : base(contentType)
        {
            ContentType = contentType;
        }

        public string Username { get; set; }
        public string Email { get; set; }
        public string RawPasswordValue { get; set; }
        public IMemberType ContentType { get; }
    }

    public interface IMemberGroup
    {
        int Id { get; }
        string Name { get; }
    }

    public class MemberGroup : IMemberGroup
    {
        public int Id { get; set; }
        public string Name { get; set; }
    }

    public interface IDictionaryItem
    {
        int Id { get; }
        Guid Key { get; }
        string ItemKey { get; set; }
        Guid? ParentId { get; set; }
    }

    public class DictionaryItem : IDictionaryItem
    {
        public int Id { get; set; }
        public Guid Key { get; set; }
        public string ItemKey { get; set; }
        public Guid? ParentId { get; set; }
    }

    public interface ILanguage
    {
        int Id { get; }
        string IsoCode { get; }
        string CultureName { get; }
    }

    public class Language : ILanguage
    {
        public int Id { get; set; }
        public string IsoCode { get; set; }
        public string CultureName { get; set; }
    }

    public interface IRelationType
    {
        int Id { get; }
        string Alias { get; }
        string Name { get; }
    }

    public class RelationType : IRelationType
    {
        public int Id { get; set; }
        public string Alias { get; set; }
        public string Name { get; set; }
    }

    public class ApplicationTree
    {
        public bool Initialize { get; set; }
        public int SortOrder { get; set; }
        public string ApplicationAlias { get; set; }
        public string Alias { get; set; }
        public string Title { get; set; }
        public string IconClosed { get; set; }
        public string IconOpened { get; set; }
        public string Type { get; set; }
    }

    public class PreValue
    {
        public int Id { get; set; }
        public string Value { get; set; }
        public int SortOrder { get; set; }
    }

    public interface IMigrationEntry
    {
        string MigrationName { get; }
        SemVersion Version { get; }
        DateTime CreateDate { get; }
    }

    public class MigrationEntry : IMigrationEntry
    {
        public string MigrationName { get; set; }
        public SemVersion Version { get; set; }
        public DateTime CreateDate { get; set; }
    }

    public enum PublishStatusType
    {
        Success,
        FailedCancelledByEvent,
        FailedPathNotPublished
    }

    public class PublishStatus
    {
        public PublishStatus(IContent content, PublishStatusType statusType)
        {
            ContentItem = content;
            StatusType = statusType;
        }

        public IContent ContentItem { get; }
        public PublishStatusType StatusType { get; }
    }
}

namespace Umbraco.Core.Models.Membership
{
    public interface IUser
    {
        int Id { get; }
        string Name { get; }
        string Username { get; }
        string Email { get; }
    }

    public class User : IUser
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Username { get; set; }
        public string Email { get; set; }
    }
}
