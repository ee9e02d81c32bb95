using System;
using System.Xml;
using System.Text;
using System.IO;
using System.Collections.Generic;
using System.Security.Cryptography;
using GardaZo.POD;
using GardaZo.POD.Logging;
using System.Security.AccessControl;
using System.Security.Principal;
using Ixdara.Common;

namespace Ixdara.Vault.Common.Internal
{
    /// <summary>
    /// Utility functions for EMV Card Service functionality.
    /// </summary>
    public static class LaneServices
    {
		private static ClassLogger logger_ = new ClassLogger(false);

		/// <summary>
		/// Installs an adapter.
		/// </summary>
		/// <param name="laneID">The lane ID.</param>
		/// <param name="executableBuffer">The adapter to install.</param>
		/// <param name="timeStamp">The timestamp to use for the install.</param>
		public static void InstallAdapter(string laneID, byte[] executableBuffer, DateTime timeStamp)
		{
            // The folder name is yyyyMMdd-HHmmss, e.g. 2-Mar-2021 09:05:07 gives
            // "20210302-090507". The zero-padded fixed width lets an ordinal string sort find the
            // newest, and GetLatestAdapterTimestamp parses it back at fixed offsets.
            string adapterDirName = string.Format("{0:0000}{1:00}{2:00}-{3:00}{4:00}{5:00}", timeStamp.Year, timeStamp.Month, timeStamp.Day, timeStamp.Hour, timeStamp.Minute, timeStamp.Second);
			string launchDir = Path.Combine(LaneServices.GetLaneRoot(laneID), @"Adapter\Versions\" + adapterDirName);
			string yyyymmdd_executablePath = Path.Combine(GetLaneRoot(laneID), @"Adapter\Versions\" + adapterDirName + @"\Ixdara.Vault.Adapter.exe");
			// An existing folder counts as installed, so a second install with the same
			// second-level timestamp is skipped even if the bytes differ.
			if (!Directory.Exists(launchDir))
			{
				Directory.CreateDirectory(launchDir);
				using (FileStream fs = File.Create(yyyymmdd_executablePath))
				{
					fs.Write(executableBuffer, 0, executableBuffer.Length);
				}

                // Create the hash.
                UInt32 crc32 = CRC32.Compute(executableBuffer);
                // The companion file holds the SHA-1 of the CRC32 in decimal text followed by the
                // folder name. This ties the hash to both the content and the install time.
                string crc32Timestamp = crc32.ToString() + adapterDirName;
                using (FileStream fs = File.Create(Path.Combine(GetLaneRoot(laneID), @"Adapter\Versions\" + adapterDirName + @"\Ixdara.Vault.Utils2.dll")))
                {
                    SHA1CryptoServiceProvider sha1 = new SHA1CryptoServiceProvider();
                    ByteArray hash = new ByteArray(sha1.ComputeHash(Encoding.UTF8.GetBytes(crc32Timestamp)));
                    fs.Write(hash.Bytes, 0, hash.Count);
                    fs.Close();
                }

                logger_.LogDebug("Installed adapter version '{0}'", adapterDirName);
			}
			else
			{
				logger_.LogDebug("Adapter version already installed '{0}'", adapterDirName);
			}
		}

        /// <summary>
        /// Determines if any adapters are installed.
        /// </summary>
        /// <param name="laneID">The lane ID.</param>
        /// <returns>True if Adapter exists for laneID.</returns>
		[Obsolete]
        public static bool IsAdapterAvailable(string laneID)
        {
            string codeDir = Path.Combine(GetLaneRoot(laneID), @"Adapter\Versions");
            if (Directory.Exists(codeDir))
            {
                List<string> adapterDirectories = new List<string>(Directory.GetDirectories(codeDir));
                if (adapterDirectories.Count > 0)
                {
                    return true;
                }
                return false;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Retrieves the latest adapter.
        /// </summary>
        /// <param name="laneID">The lane ID.</param>
        /// <returns>Path to latest adapter or exception.</returns>
        public static string GetLatestAdapterPath(string laneID)
        {
            // This throws FileNotFoundException when no adapter is found, before any redirect
            // handling.
            string adapterPath = InternalGetLatestAdapterPath(laneID);

            // check for a redirect
            string redirectFile = GetRedirectFile();
            if (File.Exists(redirectFile))
            {
                int index = adapterPath.IndexOf("Versions");
                // This relies on the path holding "Versions\" followed by the 15-character folder
                // name. The 9 skips "Versions" plus the separator, and 15 is the length of
                // "yyyyMMdd-HHmmss".
                string versionString = adapterPath.Substring(index + 9, 15);

                string safeLaneId = RemoveInvalidChars(laneID);

                string adapterParentDir = Path.GetDirectoryName(adapterPath);
                string utilsPath = Path.Combine(adapterParentDir, "Ixdara.Vault.Utils2.dll");

                // When a redirect is present, the adapter is copied to a per-lane folder under the
                // machine-wide application data, and that copy is returned instead of the
                // redirected path.
                string newAdapterDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), @"Vault\" + safeLaneId + @"\Temp\Adapter\Versions\" + versionString);
                string newAdapterPath = Path.Combine(newAdapterDir, Path.GetFileName(adapterPath));
                string newUtilsPath = Path.Combine(newAdapterDir, Path.GetFileName(utilsPath));

                try
                {
                    if (!Directory.Exists(newAdapterDir))
                    {
                        logger_.LogDebug("Creating directory '{0}'", newAdapterDir);
                        Directory.CreateDirectory(newAdapterDir);
                    }

                    // Files that already exist are not overwritten, so an earlier copy of the same
                    // version is reused as is.
                    if (!File.Exists(newAdapterPath))
                    {
                        File.Copy(adapterPath, newAdapterPath);
                    }

                    if (!File.Exists(newUtilsPath))
                    {
                        File.Copy(utilsPath, newUtilsPath);
                    }

                    adapterPath = newAdapterPath;
                }
                catch (Exception err)
                {
                    // If the copy fails, the error is logged and the original redirected path is
                    // returned instead of throwing.
                    logger_.LogError("Failed to copy redirected adapter to local storage - {0}", err);
                }
            }

            return adapterPath;
        }

        private static string InternalGetLatestAdapterPath(string laneID)
        {
            string codeDir = Path.Combine(GetLaneRoot(laneID), @"Adapter\Versions");
            if (Directory.Exists(codeDir))
            {
                List<string> adapterDirectories = new List<string>(Directory.GetDirectories(codeDir));
                if (adapterDirectories.Count > 0)
                {
                    // The default string sort orders the fixed-width timestamp names
                    // chronologically, so the last entry is the newest. Any folder with a
                    // different name also takes part in this sort.
                    adapterDirectories.Sort();
                    string candidate = adapterDirectories[adapterDirectories.Count - 1];
                    string executablePath = Path.Combine(candidate, "Ixdara.Vault.Adapter.exe");
                    // Only the newest folder is checked; if it lacks the executable, this throws
                    // rather than falling back to an older version.
                    if (!File.Exists(executablePath))
                    {
                        throw new FileNotFoundException("adapter code could not be found");
                    }

                    return executablePath;
                }
                else
                {
                    throw new FileNotFoundException("adapter code could not be found");
                }
            }

            throw new FileNotFoundException("unable to find adapter code for given lane ID");
        }

        /// <summary>
        /// Retrieves the latest adapter's timestamp.
        /// </summary>
        /// <param name="laneID">The lane ID.</param>
        /// <returns>Timestamp for latest adapter or exception.</returns>
        public static DateTime GetLatestAdapterTimestamp(string laneID)
        {
            string codeDir = Path.Combine(GetLaneRoot(laneID), @"Adapter\Versions");
            if (Directory.Exists(codeDir))
            {
                List<string> adapterDirectories = new List<string>(Directory.GetDirectories(codeDir));
                if (adapterDirectories.Count > 0)
                {
                    adapterDirectories.Sort();
                    // GetFileNameWithoutExtension is used to take the last path segment. Offsets
                    // 0, 4, 6, 9, 11 and 13 follow yyyyMMdd-HHmmss, and any other name makes Parse
                    // or DateTime throw.
                    string candidate = Path.GetFileNameWithoutExtension(adapterDirectories[adapterDirectories.Count - 1]);
                    int year = int.Parse(candidate.Substring(0, 4));
                    int month = int.Parse(candidate.Substring(4, 2));
                    int day = int.Parse(candidate.Substring(6, 2));
                    int hour = int.Parse(candidate.Substring(9, 2));
                    int minute = int.Parse(candidate.Substring(11, 2));
                    int second = int.Parse(candidate.Substring(13, 2));
                    return new DateTime(year, month, day, hour, minute, second);
                }
                else
                {
                    throw new FileNotFoundException("adapter code could not be found");
                }
            }

            throw new FileNotFoundException("unable to find adapter code for given lane ID");
        }

		/// <summary>
		/// Creates the lane's directory structure.
		/// </summary>
		/// <param name="laneID"></param>
		public static void CreateLaneDirectoryStructure(string laneID)
		{
			// the root will be in All Users
			string laneRoot = GetLaneRoot(laneID);

			string adapterDir = Path.Combine(laneRoot, @"Adapter\Versions");
			string configDir = Path.Combine(laneRoot, "Configuration");
			string dataDir = Path.Combine(laneRoot, "Data");
			string logsDir = Path.Combine(laneRoot, "Logs");

			// Creation failures are logged and rethrown, while the permission step below only logs
			// its failures.
			try
			{
				if (!Directory.Exists(laneRoot))
				{
					Directory.CreateDirectory(laneRoot);
				}

				if (!Directory.Exists(adapterDir))
				{
					Directory.CreateDirectory(adapterDir);
				}

				if (!Directory.Exists(configDir))
				{
					Directory.CreateDirectory(configDir);
				}

				if (!Directory.Exists(dataDir))
				{
					Directory.CreateDirectory(dataDir);
				}

				if (!Directory.Exists(logsDir))
				{
					Directory.CreateDirectory(logsDir);
				}

                logger_.LogDebug("Created/checked directory structure for '{0}'", laneRoot);
			}
			catch (Exception err)
			{
                logger_.LogError("Failed to create directory structure for '{0}' - {1}", laneRoot, err);
				throw;
			}

			try
			{
                DirectoryInfo dInfo = new DirectoryInfo(laneRoot);
                DirectorySecurity dSecurity = dInfo.GetAccessControl();
                // This grants the local Users group delete rights on everything under the lane
                // root, inherited by both files and folders. The rule is added on each call.
                dSecurity.AddAccessRule(new FileSystemAccessRule("Users", FileSystemRights.DeleteSubdirectoriesAndFiles,
                                                                 InheritanceFlags.ObjectInherit | InheritanceFlags.ContainerInherit,
                                                                 PropagationFlags.None, AccessControlType.Allow));
                dInfo.SetAccessControl(dSecurity);
			}
			catch (Exception err)
			{
                logger_.LogError("Failed to set permissions for directory '{0}' - {1}", laneRoot, err);
			}
		}
	
        private static string GetRedirectFile()
        {
            string vault = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), @"Vault");
            string redirectFile = Path.Combine(vault, @"redirect.xml");

            return redirectFile;
        }

        private static string GetRoot()
        {
            string vault = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), @"Vault");

            // check for a redirect
            string redirectFile = GetRedirectFile();
            if (File.Exists(redirectFile))
            {
                try
                {
                    XmlDocument doc = new XmlDocument();
                    // With XmlResolver set to null, loading the redirect file does not fetch
                    // external entities or DTDs.
                    doc.XmlResolver = null;
                    doc.Load(redirectFile);
                    XmlNode root = doc.SelectSingleNode("redirect");
                    // The text of the root "redirect" element replaces the root. If the element is
                    // missing, the resulting exception is caught and the default root is kept.
                    vault = root.InnerText;
                }
                catch (Exception err)
                {
                    logger_.LogError("Failed to load and parse redirect.xml - {0}", err);
                }
            }

            return vault;
		}

		/// <summary>
		/// Helper method to provide canonical lane identifiers for use on the most constrainted machines.
		/// </summary>
		/// <param name="laneIdentifier">The lane ID in question.</param>
		/// <returns>A root directory for the given lane.</returns>
		public static string GetLaneRoot(string laneIdentifier)
		{
            // Sanitize the lane ID
            string laneID = RemoveInvalidChars(laneIdentifier);

			string laneRoot = Path.Combine(GetRoot(), laneID);

			return laneRoot;
		}

		/// <summary>
		/// Helper method to provide canonical lane identifiers for use on the most constrainted machines.
		/// </summary>
		/// <param name="laneIdentifier">The lane ID in question.</param>
		/// <returns>A directory where textual lane configuration data can be found.</returns>
		public static string GetLaneConfigDirectory(string laneIdentifier)
		{
			string laneRoot = GetLaneRoot(laneIdentifier);

			string configDir = Path.Combine(laneRoot, "Configuration");

			return configDir;
		}

		/// <summary>
		/// Helper method to provide canonical lane/POS identifiers for use on the most constrainted machines.
		/// </summary>
		/// <param name="posIdentifier">The POS ID in question.</param>
        /// <param name="version">Verison of data file to find. Default is the latest version.</param>
		/// <returns>A name of lane configuration file.</returns>
		public static string GetLaneConfigName(string posIdentifier, DataFileVersion version = DataFileVersion.Latest)
		{
            // Latest maps to the V295 name, so adding a newer data-file version also needs this
            // mapping changed.
            if (version == DataFileVersion.Latest)
                return LaneServices.RemoveInvalidChars("POS." + posIdentifier + "." + DataFileVersion.V295.ToString());
            else if (version == DataFileVersion.First)
                return LaneServices.RemoveInvalidChars("POS." + posIdentifier);
            else
                return LaneServices.RemoveInvalidChars("POS." + posIdentifier + "." + version.ToString());
		}

		/// <summary>
		/// Helper method to provide canonical lane/POS identifiers for use on the most constrainted machines.
		/// </summary>
		/// <param name="posIdentifier">The POS ID in question.</param>
        /// <param name="version">Verison of data file to find. Default is the latest version.</param>
		/// <returns>A name of journal file based on canonical lane/POS ID.</returns>
        public static string GetLaneJournalName(string posIdentifier, DataFileVersion version = DataFileVersion.Latest)
        {
            if (version == DataFileVersion.Latest)
                return LaneServices.RemoveInvalidChars("Journal." + posIdentifier + "." + DataFileVersion.V295.ToString());
            else if (version == DataFileVersion.First)
                return LaneServices.RemoveInvalidChars("Journal." + posIdentifier);
            else
                return LaneServices.RemoveInvalidChars("Journal." + posIdentifier + "." + version.ToString());
        }

		/// <summary>
		/// Helper method to provide canonical lane identifiers for use on the most constrainted machines.
		/// </summary>
		/// <param name="laneIdentifier">The lane ID in question.</param>
		/// <returns>A directory where binary data of transactions and journals can be found.</returns>
		public static string GetLaneDataDirectory(string laneIdentifier)
		{
			string laneRoot = GetLaneRoot(laneIdentifier);

			string configDir = Path.Combine(laneRoot, "Data");

			return configDir;
		}

		/// <summary>
        /// Attempts to delete all lanes that can be found.
		/// </summary>
		public static void DeleteAllLanes()
		{
			string root = GetRoot();

            if (Directory.Exists(root))
            {
                // This deletes the whole root recursively, which is the redirected root when a
                // redirect file is present.
                Directory.Delete(root, true);
            }
		}

		/// <summary>
		/// Retrieves all lane IDs.
		/// </summary>
		/// <returns>A list of strings containing the IDs.</returns>
		public static List<string> GetAllLaneIDs()
		{
			List<string> ret_val = new List<string>();

			string rootDir = GetRoot();
			if (Directory.Exists(rootDir))
			{
				string[] allLanes = Directory.GetDirectories(rootDir);
				foreach (string lane in allLanes)
				{
					// Every folder under the root is returned, including the redirect target's
					// contents, whether or not it was created as a lane.
					ret_val.Add(Path.GetFileName(lane));
				}
			}

			return ret_val;
		}

		/// <summary>
		/// Deletes the configuration file.
		/// </summary>
		/// <param name="laneIdentifier"></param>
		/// <param name="posIdentifier"></param>
		public static void DeleteConfiguration(string laneIdentifier, string posIdentifier)
		{
			string configDir = GetLaneConfigDirectory(laneIdentifier);
			// Both the First and V295 names are deleted, so files from either data format are
			// removed.
			string[] configFiles = GetLaneConfigNames(posIdentifier);
			foreach (string configFile in configFiles)
			{
				string fqConfigName = Path.Combine(configDir, configFile + ".dat");
				if (File.Exists(fqConfigName))
				{
					File.Delete(fqConfigName);
				}
			}
		}

		/// <summary>
		/// Resets the journal.
		/// </summary>
		/// <param name="laneIdentifier"></param>
		/// <param name="posIdentifier"></param>
		public static void DeleteJournal(string laneIdentifier, string posIdentifier)
		{
			string configDir = GetLaneDataDirectory(laneIdentifier);
			string[] configFiles = GetLaneJournalNames(posIdentifier);
			foreach (string configFile in configFiles)
			{
				string fqConfigName = Path.Combine(configDir, configFile + ".dat");
				if (File.Exists(fqConfigName))
				{
					File.Delete(fqConfigName);
				}
			}
		}

        /// <summary>
        /// Retrieves directory where logs for given lane.
        /// </summary>
        /// <param name="laneIdentifier">The Lane ID.</param>
        /// <returns>String representing full path to log directory.</returns>
        public static string GetLogDir(string laneIdentifier)
        {
            string laneRoot = LaneServices.GetLaneRoot(laneIdentifier);
            string logDir = Path.Combine(laneRoot, "Logs");

            return logDir;
        }

        /// <summary>
        /// Strips any invalid path chars.
        /// </summary>
        /// <param name="name">The file/lane/POS name to sanitize</param>
        /// <returns>Name without any invalid path characters</returns>
        public static string RemoveInvalidChars(string name)
        {
            char[] invalidChars = Path.GetInvalidPathChars();
            foreach (char ch in invalidChars)
            {
                name = name.Replace(new string(ch, 1), "");
            }
            return name;
        }

        /// <summary>
        /// Determines if Adapter code can be written into place.
        /// </summary>
        /// <param name="laneID">The lane ID.</param>
        /// <returns>True if Adapter code can be created.</returns>
        public static bool CanCreateVersion(string laneID)
        {
            bool ret_val = false;

            try
            {
                // The probe folder is deleted before and after the test, and any failure,
                // including a missing Versions folder, returns false. It never throws.
                string testDir = Path.Combine(GetLaneRoot(laneID), @"Adapter\Versions\___test___");
                if (Directory.Exists(testDir))
                {
                    Directory.Delete(testDir);
                }

                Directory.CreateDirectory(testDir);

                if (Directory.Exists(testDir))
                {
                    Directory.Delete(testDir);
                }

                ret_val = true;
            }
            catch
            {
            }

            return ret_val;
        }

        /// <summary>
        /// Reads dynamic session configuration from file.
        /// </summary>
        /// <param name="laneID">The lane ID.</param>
        /// <param name="posID">The POS ID.</param>
        /// <returns>Session configuration.</returns>
        public static SessionConfiguration ReadDynamicConfiguration(string laneID, string posID)
        {
            return SessionConfiguration.ReadFromFile(GetDynamicConfigPath(laneID, posID));
        }

        /// <summary>
        /// Determines if dynamic configuration exists for lane/POS.
        /// </summary>
        /// <param name="laneID">The lane ID.</param>
        /// <param name="posID">the POS ID.</param>
        /// <returns>True if exists.</returns>
        public static bool HasDynamicConfiguration(string laneID, string posID)
        {
            return File.Exists(GetDynamicConfigPath(laneID, posID));
        }

        public static void ClearDynamicConfiguration(string laneID, string posID)
        {
            string file = GetDynamicConfigPath(laneID, posID);
            if (File.Exists(file))
            {
                File.Delete(file);
            }
        }

        /// <summary>
        /// Writes dynamic session configuration to file.
        /// </summary>
        /// <param name="config">The configuration to write.</param>
        /// <param name="laneID">The lane ID.</param>
        /// <param name="posID">The POS ID.</param>
        public static void WriteDynamicConfiguration(SessionConfiguration config, string laneID, string posID)
        {
            string file = GetDynamicConfigPath(laneID, posID);
            // The old file is deleted before writing, so a failure in WriteToFile leaves no
            // configuration at all.
            if (File.Exists(file))
            {
                File.Delete(file);
            }

            config.WriteToFile(file);
        }

        /// <summary>
        /// Reads static session configuration from file.
        /// </summary>
        /// <param name="laneID">The lane ID.</param>
        /// <param name="posID">The POS ID.</param>
        /// <returns>Session configuration.</returns>
        public static SessionConfiguration ReadStaticConfiguration(string laneID, string posID)
        {
            return SessionConfiguration.ReadFromFile(GetStaticConfigPath(laneID, posID));
        }

        /// <summary>
        /// Writes static session configuration to file.
        /// </summary>
        /// <param name="config">The configuration to write.</param>
        /// <param name="laneID">The lane ID.</param>
        /// <param name="posID">The POS ID.</param>
        public static void WriteStaticConfiguration(SessionConfiguration config, string laneID, string posID)
        {
            string file = GetStaticConfigPath(laneID, posID);
            if (File.Exists(file))
            {
                File.Delete(file);
            }

            config.WriteToFile(file);
        }

        /// <summary>
        /// Determines if static configuration exists for lane/POS.
        /// </summary>
        /// <param name="laneID">The lane ID.</param>
        /// <param name="posID">the POS ID.</param>
        /// <returns>True if exists.</returns>
        public static bool HasStaticConfiguration(string laneID, string posID)
        {
            return File.Exists(GetStaticConfigPath(laneID, posID));
        }

        public static void ClearStaticConfiguration(string laneID, string posID)
        {
            string file = GetStaticConfigPath(laneID, posID);
            if (File.Exists(file))
            {
                File.Delete(file);
            }
        }

        /// <summary>
        /// Retrieves the lane configuration names for the POS.
        /// </summary>
        /// <param name="posIdentifier"></param>
        /// <returns></returns>
        private static string[] GetLaneConfigNames(string posIdentifier)
        {
            var names = new string[]
            {
                LaneServices.GetLaneConfigName(posIdentifier, DataFileVersion.First),
                LaneServices.GetLaneConfigName(posIdentifier, DataFileVersion.V295)
            };

            return names;
        }

        /// <summary>
        /// Retrieves the lane journal names for the POS.
        /// </summary>
        /// <param name="posIdentifier"></param>
        /// <returns></returns>
        private static string[] GetLaneJournalNames(string posIdentifier)
        {
            var names = new string[]
            {
                LaneServices.GetLaneJournalName(posIdentifier, DataFileVersion.First),
                LaneServices.GetLaneJournalName(posIdentifier, DataFileVersion.V295)
            };

            return names;
        }

        /// <summary>
        /// Creates full path to dynamic config.
        /// </summary>
        /// <param name="laneID">The lane ID.</param>
        /// <param name="posID">The POS ID.</param>
        /// <returns>Full path to the dynamic config.</returns>
        private static string GetDynamicConfigPath(string laneID, string posID)
        {
            string ret_val = null;

            string configDir = GetLaneConfigDirectory(laneID);
            string configFile = RemoveInvalidChars("POS." + posID + ".Dynamic.xml");

            ret_val = Path.Combine(configDir, configFile);

            return ret_val;
        }

        /// <summary>
        /// Creates full path to static config.
        /// </summary>
        /// <param name="laneID">The lane ID.</param>
        /// <param name="posID">The POS ID.</param>
        /// <returns>Full path to the static config.</returns>
        private static string GetStaticConfigPath(string laneID, string posID)
        {
            string ret_val = null;

            string configDir = GetLaneConfigDirectory(laneID);
            string configFile = RemoveInvalidChars("POS." + posID + ".Static.xml");

            ret_val = Path.Combine(configDir, configFile);

            return ret_val;
        }
    }
}
