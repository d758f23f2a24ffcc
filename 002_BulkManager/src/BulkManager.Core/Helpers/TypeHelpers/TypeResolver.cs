using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Web;
using BulkManager.Core.BaseTypes;
using BulkManager.Extensions.Helpers;
using umbraco;
using Umbraco.Core;

namespace BulkManager.Core.Helpers.TypeHelpers
{
    /// <summary>
    /// TypeResolver is used to get Types for further processing from other Assemblies
    /// </summary>
    [Serializable]
    public class TypeResolver : MarshalByRefObject
    {
        /// <summary>
        /// Finds all files matching the filepattern and scan these for Types which inplements or extends the Type who is given in the generic method
        /// It will create a new AppDomain to avoid locking the files
        /// </summary>
        /// <typeparam name="T">The implementation or extending of Type to find in the assemblies</typeparam>
        /// <param name="path">The physical path to look for assemblies in</param>
        /// <param name="filePattern">The searchpattern</param>
        public static string[] GetAssignablesFromType<T>(string path, string filePattern)
        {
            // Converting through FileInfo turns each match into an absolute path, so the other
            // AppDomain resolves the same files whatever its current directory is.
            FileInfo[] fileInfos = Array.ConvertAll(Directory.GetFiles(path, filePattern), s => new FileInfo(s));
            string[] files = Array.ConvertAll(fileInfos, f => f.FullName);

            return GetAssignablesFromType<T>(files);
        }

        /// <summary>
        /// Scan assemblies given as parameter for Types which inplements or extends the Type who is given in the generic method
        /// It will create a new AppDomain to avoid locking the files
        /// </summary>
        /// <typeparam name="T">The implementation or extending of Type to find in the assemblies</typeparam>
        public static string[] GetAssignablesFromType<T>(string[] files)
        {
            // At Medium trust or lower no separate domain is created, so the scan runs in the
            // current domain and the scanned assemblies stay loaded there.
            AppDomain appDomain = AppDomain.CurrentDomain;
            if (GlobalSettings.ApplicationTrustLevel > AspNetHostingPermissionLevel.Medium)
            {
                // The new domain copies the current domain's base path, config and probing
                // settings, so the scanned assemblies resolve their references the same way the
                // host does.
                AppDomainSetup appDomainSetup = new AppDomainSetup()
                {
                    ApplicationBase = AppDomain.CurrentDomain.SetupInformation.ApplicationBase,
                    ApplicationName = "REP_" + Guid.NewGuid(),
                    ConfigurationFile = AppDomain.CurrentDomain.SetupInformation.ConfigurationFile,
                    DynamicBase = AppDomain.CurrentDomain.SetupInformation.DynamicBase,
                    LicenseFile = AppDomain.CurrentDomain.SetupInformation.LicenseFile,
                    LoaderOptimization = AppDomain.CurrentDomain.SetupInformation.LoaderOptimization,
                    PrivateBinPath = AppDomain.CurrentDomain.SetupInformation.PrivateBinPath,
                    PrivateBinPathProbe = AppDomain.CurrentDomain.SetupInformation.PrivateBinPathProbe,
                    ShadowCopyFiles = "true"
                };
                appDomain = AppDomain.CreateDomain("RepositoryResolver", AppDomain.CurrentDomain.Evidence, appDomainSetup);
            }

            try
            {
                // Because TypeResolver is a MarshalByRefObject, this is a proxy to an instance
                // inside appDomain. Only the string array crosses back, so the scanned Types never
                // load into the calling domain.
                TypeResolver typeResolver =
                    (TypeResolver)appDomain.CreateInstanceAndUnwrap(typeof(TypeResolver).Assembly.GetName().Name,
                                                                    typeof(TypeResolver).FullName);
                return typeResolver.GetTypes(typeof(T), files);
            }
            catch (Exception ex)
            {
                LogHelper.LogError<TypeResolver>("Could not scan the assemblies for types", ex);
            }
            finally
            {
                // The same trust check ensures only the domain created above is unloaded, never
                // the current one. This runs after the return value has been computed.
                if (GlobalSettings.ApplicationTrustLevel > AspNetHostingPermissionLevel.Medium)
                {
                    AppDomain.Unload(appDomain);
                }
            }

            // Any failure gives an empty array rather than an exception.
            return new string[] { };
        }

        /// <summary>
        /// Traverse the list of files for the types which inherits from the type of assignTypeFrom
        /// </summary>
        public string[] GetTypes(Type assignTypeFrom, string[] assemblyFiles)
        {
            List<string> classTypes = new List<string>();
            // Missing files are skipped. A file that fails to load, or whose types fail to load,
            // is dropped without logging.
            foreach (string file in assemblyFiles)
            {
                if (File.Exists(file))
                {
                    try
                    {
                        Assembly assembly = Assembly.LoadFile(file);
                        if (assembly != null)
                        {
                            // Abstract classes and T itself, if T is a class, also match.
                            // Assembly-qualified names let callers resolve the types after the
                            // scanning domain is unloaded.
                            classTypes.AddRange(assembly.GetTypes().Where(o => !o.IsInterface && o.IsClass && assignTypeFrom.IsAssignableFrom(o)).Select(o => o.AssemblyQualifiedName));
                        }
                    }
                    catch (Exception)
                    { }
                }
            }
            return classTypes.ToArray();
        }
    }
}
