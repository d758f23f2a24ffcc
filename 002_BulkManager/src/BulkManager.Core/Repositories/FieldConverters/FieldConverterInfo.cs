/*
 * Describes one converter registration: the shared converter instance plus the source alias,
 * target alias and priority taken from one FieldConverterAttribute. The provider and aliases are
 * read-only to callers and are written only through the internal setters that
 * FieldConverterFactory calls while building its registry. Priority, by contrast, can be set by
 * any caller.
 */
using BulkManager.Extensions.Providers.FieldConverter;

namespace BulkManager.Core.Repositories.FieldConverters
{
    public class FieldConverterInfo
    {
        public FieldConverterInfo()
        {
        }

        #region Local Fields

        private IFieldConverter _provider;
        private string _sourcePropertyEditorAlias;
        private string _targetPropertyEditorAlias;
        private int _priority;

        #endregion

        #region Public Properties

        public IFieldConverter Provider => _provider;

        internal void SetProvider(IFieldConverter provider)
        {
            _provider = provider;
        }

        public string SourcePropertyEditorAlias => _sourcePropertyEditorAlias;

        internal void SetSourceAlias(string sourcePropertyEditorAlias)
        {
            _sourcePropertyEditorAlias = sourcePropertyEditorAlias;
        }

        public string TargetPropertyEditorAlias => _targetPropertyEditorAlias;

        internal void SetTargetAlias(string targetPropertyEditorAlias)
        {
            _targetPropertyEditorAlias = targetPropertyEditorAlias;
        }

        /// <summary>
        /// Lower values run earlier in FieldConverterFactory.Parse.
        /// </summary>
        public int Priority { get { return _priority; } set { _priority = value; } }

        #endregion
    }
}
