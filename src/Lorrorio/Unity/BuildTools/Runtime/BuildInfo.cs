/*
 * Exposes build metadata (app id, version, branch, commit, environment, platform and bundle
 * settings) read from a BuildInfo.json text asset. The static constructor seeds a Hashtable with
 * fallback values and then calls LoadBuildInfo, which swaps in the decoded JSON table when the
 * asset is found. Every public property reads that shared table through the private typed getters,
 * which return a default when a key is absent. The label properties and the bundle properties
 * combine several lookups, and the attributes attach a menu path and key to each property for the
 * debugger namespace.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Lorrorio.Unity.Debugger;
using UnityEngine;

namespace Lorrorio.Unity.BuildTools.Runtime
{
    public static class BuildInfo
    {
        /// <summary>
        /// Lookup keys into the decoded table; the Hashtable compares string keys by exact,
        /// case-sensitive equality, so the JSON must spell them the same way.
        /// </summary>
        const string kBuildTargetKey = "client.unity.BuildTarget";
        const string kLocationPathNameKey = "client.unity.LocationPathName";
        const string kTargetPlatformKey = "client.unity.build.TargetPlatform";
        const string kAppIdKey = "client.unity.app.Id";
        const string kAppNameKey = "client.unity.app.Name";
        const string kAppVersionIdKey = "client.unity.app.VersionId";
        const string kAppBuildIdKey = "client.unity.app.BuildId";
        const string kAppVersionBuildIdKey = "client.unity.app.VersionBuildId";
        const string kAppEnvIdKey = "client.unity.app.EnvId";
        const string kAppBranchIdKey = "client.unity.app.BranchId";
        const string kAppBuildConfigurationKey = "client.unity.app.BuildConfiguration";
        const string kAppBuildMilestoneIdKey = "client.unity.app.MilestoneId";
        const string kAppBuildCommitIdKey = "client.unity.app.CommitId";
        const string kAppBuildStoreIdKey = "client.unity.app.StoreId";
        const string kStrippingLevelKey = "client.unity.app.build.StrippingLevel";
        const string kAndroidBuildSubtargetKey = "client.unity.app.android.BuildSubtarget";
        const string kAndroidUseAPKExpansionFilesKey = "client.unity.app.android.UseAPKExpansionFiles";
        const string kAndroidNeedsFirePhoneSupport = "client.unity.app.android.NeedsFirePhoneSupport";
        /// <summary>
        /// Format keys: {0} becomes the lowercase platform name or "default", e.g. Android gives
        /// "client.unity.bundle.build.android.NeedsBuilding".
        /// </summary>
        const string kContentBundleBuildNeedsBuildingKey = "client.unity.bundle.build.{0}.NeedsBuilding";
        const string kContentBundleBuildIdentifierKey = "client.unity.bundle.build.{0}.Identifier";
        const string _AppGameIdKey = "client.unity.app.game.Id";
        const string _AppGameSceneLoadIdKey = "client.unity.app.game.scene.load.Id";

        /// <summary>
        /// Parsed by member name from the kTargetPlatformKey string; Enum.IsDefined on a string is
        /// case-sensitive and checks names only, so "android" or "6" both end up as None.
        /// </summary>
        public enum TargetPlatform
        {
            None,
            iOS,
            WebPlayer,
            Windows,
            MacOSX,
            Linux,
            Android,
            XBox360,
            XBoxOne,
            PS3,
            PS4,
            WP8
        }

        /// <summary>
        /// The single store every getter reads; LoadBuildInfo replaces this instance wholesale
        /// rather than merging into it.
        /// </summary>
        static Hashtable _buildInfoHashtable;
        /// <summary>
        /// Null until LoadBuildInfo runs; afterwards it is the loaded asset or an empty TextAsset
        /// when none was found.
        /// </summary>
        static TextAsset _buildInfoAsset;

        static BuildInfo()
        {
            _buildInfoHashtable = new Hashtable();
            _buildInfoAsset = null;

            // Fallbacks that survive only if no asset is found or decoding throws, because a
            // successful load replaces the whole table; keys such as milestone, store id and
            // target platform get no fallback, so their string getters return null.
            _buildInfoHashtable[kAppIdKey] = "noid";
            _buildInfoHashtable[kAppNameKey] = "Unnamed";
            _buildInfoHashtable[kAppVersionIdKey] = "0.0.0";
            _buildInfoHashtable[kAppBranchIdKey] = "unknown";
            _buildInfoHashtable[kAppEnvIdKey] = "DEV";
            _buildInfoHashtable[kAppBuildIdKey] = "0";
            _buildInfoHashtable[kAppVersionBuildIdKey] = "0.0.0.0";
            _buildInfoHashtable[kAppBuildConfigurationKey] = string.Empty;
            _buildInfoHashtable[kAppBuildCommitIdKey] = "unknown";
            _buildInfoHashtable[kAndroidBuildSubtargetKey] = "NONE";

            // Must run after the seeding above, otherwise the defaults would overwrite the loaded
            // values.
            LoadBuildInfo();
        }

        public static string fileContent
        {
            // Returns the raw JSON text, or empty when no asset was loaded.
            get { return (null != _buildInfoAsset) ? _buildInfoAsset.text : string.Empty; }
        }

        [CommandButton("Client/App/Id", kAppIdKey), ConsoleProperty(kAppIdKey, "Id")]
        public static string clientAppId
        {
            get { return GetString(kAppIdKey); }
        }

        [CommandButton("Client/App/Name", kAppNameKey), ConsoleProperty(kAppNameKey, "App Name")]
        public static string clientAppName
        {
            get { return GetString(kAppNameKey); }
        }

        [CommandButton("Client/App/Env Id", kAppEnvIdKey), ConsoleProperty(kAppEnvIdKey, "Env Id")]
        public static string clientAppEnvId
        {
            get { return GetString(kAppEnvIdKey); }
        }

        [CommandButton("Client/App/Version Id", kAppVersionIdKey), ConsoleProperty(kAppVersionIdKey, "Version Id")]
        public static string clientAppVersionId
        {
            get { return GetString(kAppVersionIdKey); }
        }

        [CommandButton("Client/App/Build Id", kAppBuildIdKey), ConsoleProperty(kAppBuildIdKey, "Build Id")]
        public static string clientAppBuildId
        {
            get { return GetString(kAppBuildIdKey); }
        }

        [CommandButton("Client/App/Version Build Id", kAppVersionBuildIdKey), ConsoleProperty(kAppVersionBuildIdKey, "Version Build Id")]
        public static string clientAppVersionBuildId
        {
            get { return GetString(kAppVersionBuildIdKey); }
        }

        [CommandButton("Client/App/Milestone Id", kAppBuildMilestoneIdKey), ConsoleProperty(kAppBuildMilestoneIdKey, "Milestone Id")]
        public static string clientAppMilestoneId
        {
            get { return GetString(kAppBuildMilestoneIdKey); }
        }

        [CommandButton("Client/App/Branch Id", kAppBranchIdKey), ConsoleProperty(kAppBranchIdKey, "Branch Id")]
        public static string clientAppBranchId
        {
            get { return GetString(kAppBranchIdKey); }
        }

        [CommandButton("Client/App/Commit Id", kAppBuildCommitIdKey), ConsoleProperty(kAppBuildCommitIdKey, "Commit Id")]
        public static string clientAppCommitId
        {
            get { return GetString(kAppBuildCommitIdKey); }
        }

        [CommandButton("Client/App/CBuild Confguration", kAppBuildConfigurationKey), ConsoleProperty(kAppBuildConfigurationKey, "Build Confguration")]
        public static string clientAppBuildConfiguration
        {
            get { return GetString(kAppBuildConfigurationKey); }
        }

        [CommandButton("Client/App/Target Platform", kTargetPlatformKey), ConsoleProperty(kTargetPlatformKey, "Target Platform")]
        public static TargetPlatform clientAppTargetPlatform
        {
            get
            {
                // Same parse as targetPlatform: a missing, empty or unrecognised name yields None.
                BuildInfo.TargetPlatform platform = BuildInfo.TargetPlatform.None;
                string platformString = BuildInfo.GetString(kTargetPlatformKey);
                if (!string.IsNullOrEmpty(platformString) && System.Enum.IsDefined(typeof(BuildInfo.TargetPlatform), platformString))
                {
                    platform = (BuildInfo.TargetPlatform)System.Enum.Parse(typeof(BuildInfo.TargetPlatform), platformString);
                }
                return platform;
            }
        }

        [CommandButton("Client/App/Android Sub-Target", kAndroidBuildSubtargetKey), ConsoleProperty(kAndroidBuildSubtargetKey, "Android Subtarget")]
        public static string clientAppAndroidSubtarget
        {
            get { return GetString(kAndroidBuildSubtargetKey); }
        }

        [CommandButton("Client/App/Android Firephone", kAndroidNeedsFirePhoneSupport), ConsoleProperty(kAndroidNeedsFirePhoneSupport, "Android Firephone")]
        public static bool clientAppAndroidNeedsFirePhoneSupport
        {
            get { return GetBool(kAndroidNeedsFirePhoneSupport); }
        }

        [CommandButton("Client/App/Store Id", kAppBuildStoreIdKey), ConsoleProperty(kAppBuildStoreIdKey, "Store Id")]
        public static string clientAppStoreId
        {
            get { return GetString(kAppBuildStoreIdKey); }
        }

        [CommandButton("Client/App/Full Label", "client.unity.app.FullLabel"), ConsoleProperty("client.unity.app.FullLabel", "Full Label")]
        public static string clientAppFullLabel
        {
            get 
            {
                string milestoneString = string.Empty;
                if (!string.IsNullOrEmpty(clientAppMilestoneId))
                {
                    milestoneString = "." + clientAppMilestoneId;
                }
                return string.Format("{0}{1}+{2}.{3}.{4}.{5}",
                    clientAppVersionId,
                    milestoneString,
                    clientAppBuildId,
                    clientAppBranchId,
                    clientAppCommitId,
                    clientAppEnvId);
            }
        }

        [CommandButton("Client/App/Short Label", "client.unity.app.ShortLabel"), ConsoleProperty("client.unity.app.ShortLabel", "Short Label")]
        public static string clientAppShortLabel
        {
            get
            {
                string milestoneString = string.Empty;
                if (!string.IsNullOrEmpty(clientAppMilestoneId))
                {
                    milestoneString = "." + clientAppMilestoneId;
                }
                return string.Format("{0}{1}+{2}",
                    clientAppVersionId,
                    milestoneString,
                    clientAppBuildId);
            }
        }

        [CommandButton("Client/App/Has Bundles", kContentBundleBuildNeedsBuildingKey), ConsoleProperty(kContentBundleBuildNeedsBuildingKey, "Has Bundles")]
        public static bool clientHasBundles
        {
            get
            {
                // Looks up the platform-specific flag first and falls back to the "default" flag,
                // then to false; the fallback is evaluated every time, and a value stored under
                // either key must be a boxed bool or the cast throws.
                return GetBool(string.Format(kContentBundleBuildNeedsBuildingKey, clientAppTargetPlatform.ToString().ToLower()), GetBool(string.Format(kContentBundleBuildNeedsBuildingKey, "default"), false));
            }
        }

        public static BuildInfo.TargetPlatform targetPlatform
        {
            get
            {
                BuildInfo.TargetPlatform platform = BuildInfo.TargetPlatform.None;
                string platformString = BuildInfo.GetString(kTargetPlatformKey);
                if (!string.IsNullOrEmpty(platformString) && System.Enum.IsDefined(typeof(BuildInfo.TargetPlatform), platformString))
                {
                    platform = (BuildInfo.TargetPlatform)System.Enum.Parse(typeof(BuildInfo.TargetPlatform), platformString);
                }
                return platform;
            }
        }

        [CommandButton("Client/App/Bundle Identifier", kContentBundleBuildIdentifierKey), ConsoleProperty(kContentBundleBuildIdentifierKey, "Bundle Identifier")]
        public static string contentBundleIdentifier
        {
            get
            {
                // Platform-specific identifier first, else the "default" one, else null when
                // neither key exists.
                return GetString(string.Format(kContentBundleBuildIdentifierKey, targetPlatform.ToString().ToLower()), GetString(string.Format(kContentBundleBuildIdentifierKey, "default")));
            }
        }

        [CommandButton("Client/App/Game Id", _AppGameIdKey), ConsoleProperty(_AppGameIdKey, "Game Id")]
        public static string AppGameId
        {
            get { return GetString(_AppGameIdKey); }
        }

        [CommandButton("Client/App/Scene Load Id", _AppGameSceneLoadIdKey), ConsoleProperty(_AppGameSceneLoadIdKey, "Scene Load Id")]
        public static string AppGameSceneLoadId
        {
            get { return GetString(_AppGameSceneLoadIdKey); }
        }



        /// <summary>
        /// A present key returns its stored value even if that value is null; only an absent key
        /// yields defaultValue.
        /// </summary>
        static object GetObject(string key, object defaultValue = null)
        {
            return _buildInfoHashtable.ContainsKey(key) ? _buildInfoHashtable[key] : defaultValue;
        }

        /// <summary>
        /// A present key must hold a non-null value, since ToString is called on it.
        /// </summary>
        static string GetString(string key, string defaultValue = null)
        {
            return _buildInfoHashtable.ContainsKey(key) ? _buildInfoHashtable[key].ToString() : defaultValue;
        }

        static bool GetBool(string key, bool defaultValue = false)
        {
            // The casts below unbox, so the stored object must be exactly that type; a boxed long
            // or double under an int or float key throws InvalidCastException.
            return _buildInfoHashtable.ContainsKey(key) ? ((bool)_buildInfoHashtable[key]) : defaultValue;
        }

        static int GetInt(string key, int defaultValue = 0)
        {
            return _buildInfoHashtable.ContainsKey(key) ? ((int)_buildInfoHashtable[key]) : defaultValue;
        }

        static float GetFloat(string key, float defaultValue = 0f)
        {
            return _buildInfoHashtable.ContainsKey(key) ? ((float)_buildInfoHashtable[key]) : defaultValue;
        }

        static ArrayList GetArrayList(string key)
        {
            // Yields null both for an absent key and for a value that is not an ArrayList.
            return (GetObject(key) as ArrayList);
        }

        static List<T> GetList<T>(string key)
        {
            // Requires the key to hold an ArrayList; a null from GetArrayList makes list.Count
            // throw, and each element must cast to T.
            var list = GetArrayList(key);
            List<T> typedList = new List<T>(list.Count);
            foreach (T element in list)
            {
                typedList.Add(element);
            }
            return typedList;
        }

        static T[] GetArray<T>(string key)
        {
            // Same precondition as GetList: the key must hold an ArrayList whose elements all cast
            // to T.
            var list = GetArrayList(key);
            var array = new T[list.Count];
            for (int i = 0; i < list.Count; ++i)
            {
                array[i] = (T)list[i];
            }
            return array;
        }

        static Hashtable GetHashtable(string key)
        {
            return (GetObject(key) as Hashtable);
        }

        static Dictionary<K, V> GetDictionary<K, V>(string key)
        {
            // Requires the key to hold a Hashtable; keys are already unique there, so Add cannot
            // hit a duplicate.
            var hashtable = GetHashtable(key);
            var dictionary = new Dictionary<K, V>();
            foreach (DictionaryEntry de in hashtable)
            {
                K entryKey = (K)de.Key;
                V value = (V)de.Value;
                dictionary.Add(entryKey, value);
            }
            return dictionary;
        }

        static void LoadBuildInfo()
        {
            try
            {
                // Guards against reloading once an asset, real or empty, has been assigned.
                if (null == _buildInfoAsset)
                {
                    var filename = "BuildInfo.json";
                    _buildInfoAsset = Resources.Load<TextAsset>(filename);
                    if (null == _buildInfoAsset)
                        _buildInfoAsset = new TextAsset();
                    else
                        _buildInfoHashtable = Lorrorio.Core.Serializer.JsonDecode<Hashtable>(_buildInfoAsset.text, Lorrorio.Core.SerializationLibrary.MiniJSON);
                }
            }
            catch (Exception exception)
            {
                // On a decode failure the seeded table is kept, but _buildInfoAsset already holds
                // the file, so fileContent still shows its text.
                Debug.LogError("Problem reading BuildInfo.json, using default data for now");
                Debug.LogException(exception);
            }
            finally
            {

            }
        }

        public static int CompareVersion(string versionString1, string versionString2)
        {
            // Null or empty sorts before any non-empty string, and two empties compare equal.
            if (string.IsNullOrEmpty(versionString1) && string.IsNullOrEmpty(versionString2))
                return 0;
            if (string.IsNullOrEmpty(versionString1))
                return -1;
            if (string.IsNullOrEmpty(versionString2))
                return 1;
            // System.Version needs two to four numeric components, so "1" or "1.2.0-rc" throws;
            // components compare numerically ("1.2.10" > "1.2.9"), and an omitted one counts as
            // lower than zero ("1.2" < "1.2.0").
            System.Version version1 = new System.Version(versionString1);
            System.Version version2 = new System.Version(versionString2);
            return version1.CompareTo(version2);
        }

        [CommandLineAttribute("build.info", "Prints the full contents of BuildInfo.json")]
        [CommandButton("Build/Info", "build.info")]
        public static string CommandLineBuildInfo(string[] argv)
        {
            // Logs the raw JSON text rather than the parsed table, then returns a one-line summary
            // built from clientAppFullLabel.
            Logger.Log("Printing build info...", ConsoleLogType.CommandOutput);
            Logger.Log(fileContent, ConsoleLogType.CommandOutput);
            return string.Format("Printed build infos for: [{0}]", clientAppFullLabel);
        }
    }
}
