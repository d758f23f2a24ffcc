/*
 * Exposes application settings through a shared instance. OpenContentWithTree reads an appSettings
 * entry whose key comes from StringDecoder and converts it with ToBool. UseMediumTrust is fixed at
 * false.
 */
namespace BulkManager.Core.Config
{
    using System.Configuration;
    using Extensions.Extensions;
    public class Configuration : BulkManager.Core.BaseTypes.SingleTon<BulkManager.Core.Config.Configuration>
    {
        public Configuration() { }
        public bool OpenContentWithTree
        {
            get { return ConfigurationManager.AppSettings[StringDecoder.DecodeString(-1856427889)].ToBool(); }
        }
        public bool UseMediumTrust
        {
            get { return false; }
        }
    }
}
