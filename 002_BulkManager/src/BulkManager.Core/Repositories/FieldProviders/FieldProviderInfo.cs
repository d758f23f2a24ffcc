/*
 * Describes one provider registration: the shared provider instance, the property editor alias
 * from one FieldProviderAttribute, and a priority. Only code in this assembly can set the instance
 * and the alias.
 */
using BulkManager.Extensions.Providers.FieldProvider;

namespace BulkManager.Core.Repositories.FieldProviders
{
    public class FieldProviderInfo
    {
        public FieldProviderInfo()
        {
        }

        #region Local Fields

        private IFieldProvider _provider;
        private string _propertyEditorAlias;
        private int _priority;

        #endregion

        #region Public Properties

        public IFieldProvider Provider => _provider;

        internal void SetProvider(IFieldProvider provider)
        {
            _provider = provider;
        }

        public string PropertEditorAlias => _propertyEditorAlias;

        internal void SetPropertyEditorAlias(string propertyEditorAlias)
        {
            _propertyEditorAlias = propertyEditorAlias;
        }

        /// <summary>
        /// Lower values run first in FieldProviderFactory.Parse.
        /// </summary>
        public int Priority { get { return _priority; }  set { _priority = value; } }

        #endregion
    }
}
