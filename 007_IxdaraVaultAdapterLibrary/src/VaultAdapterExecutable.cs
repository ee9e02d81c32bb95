/*
 * Runs the adapter process from start to end. RunAdapter parses the command line and sets up
 * logging. When arguments were given, it upgrades older lane data files and runs a
 * SessionController until that returns, then always stops logging and the task pool. The
 * controller's second argument is the inverse of IsDirectoryValid, which compares a signature file
 * in the install directory with a value computed from the directory name and either the entry
 * assembly name or the executable's CRC. The static logger and appenders are shared by these
 * methods, so FinaliseLogging relies on InitialiseLogging having run first.
 */
#region Using Directives
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Windows.Forms;

using GardaZo.POD;
using GardaZo.POD.Crypto;
using GardaZo.POD.Logging;
using GardaZo.POD.Net.TCP;
using GardaZo.POD.Threading;

using Ixdara.Common;
using Ixdara.Vault.AdapterLibrary.Properties;
using Ixdara.Vault.Common;
using Ixdara.Vault.Common.Internal;
#endregion
namespace Ixdara.Vault.AdapterLibrary
{
    public static class VaultAdapterExecutable
    {
        //==============================================================================

        #region Public Methods

        /// <summary>
        /// Performs the primary function of the Vault Adapter.
        /// </summary>
        /// <param name="args">The command line arguments.</param>
        public static void RunAdapter(string[] args)
        {
            //Name the thread pertinently.
            //
            if (Thread.CurrentThread.Name == null)
            {
                // A thread's Name can be set only once, so it is set only when still unset.
                Thread.CurrentThread.Name = "AdapterMain";
            }

            //Interpret the command line arguments.
            //
            AdapterArguments arguments = AdapterArguments.FromCommandLine(args);

            // Logging starts outside the try block, so if InitialiseLogging throws, the finally
            // block never runs and the exception leaves RunAdapter.
            InitialiseLogging(arguments);
            logger_.LogDebug("Adapter started in directory '{0}'", AppDomain.CurrentDomain.BaseDirectory);

            try
            {
                //Control the Form Design
                //
                Application.EnableVisualStyles();
                // This must run before the process creates any window, or WinForms throws.
                Application.SetCompatibleTextRenderingDefault(false);

                // The raw args are tested, not the parsed arguments: with no arguments at all,
                // only an error box is shown and no session runs.
                if (args.Length == 0) // not valid info to run adapter
                {
                    MessageBox.Show("The Vault Adapter cannot be started directly. It is a component of the Vault .NET API Library and is started when the library is used. Please refer to the Vault SDK documentation for more information.",
                        "Vault Adapter", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                else
                {
                    // Upgrading first means any Version0 data is already copied to its Version2
                    // name before the controller starts.
                    UpgradeDataFiles(arguments);

                    // The second argument is true when the directory check failed. The using block
                    // disposes the controller even if Execute throws.
                    using (SessionController controller = new SessionController(arguments, !IsDirectoryValid(arguments)))
                    {
                        controller.Execute();
                    }
                }
            }
            catch (AppDomainUnloadedException)
            {
                //OK - not our fault
            }
            catch (Exception ex)
            {
                // Any other failure is shown in a box and logged, and is not rethrown, so the
                // finally block still tidies up.
                MessageBox.Show(ex.ToString());
                logger_.LogError("Unexpected exception - {0}", ex);
            }
            finally
            {
                FinaliseLogging();

                // Cleanup runs after logging has stopped. WriteCounts goes to Console.Out, which
                // may by now be the writer supplied through the AppDomain.
                TaskPool.StaticDispose();

                DisposableObject.WriteCounts(Console.Out);
            }
        }
        #endregion
        //==============================================================================

        #region Implementation

        private static bool IsDirectoryValid(AdapterArguments arguments)
        {
            // Starts false, so a missing signature file, a mismatch or any exception all report
            // the directory as invalid.
            bool result = false;

            try
            {
                string directory = AppDomain.CurrentDomain.BaseDirectory;
                // The three signature files are tried in a fixed order, Zalledex Utils first, then
                // Zalledex Utils2, then Ixdara Utils2, and only the first one present is checked.
                string sig = Path.Combine(directory, "Ixdara.Vault.Utils2.dll");
                string xsig = Path.Combine(directory, "Zalledex.Vault.Utils2.dll");
                string xxsig = Path.Combine(directory, "Zalledex.Vault.Utils.dll");

                if (File.Exists(xxsig))
                {
                    string executable = Path.Combine(directory, "Zalledex.Vault.Adapter.exe");
                    ByteArray sigData = new ByteArray (16);
                    using (FileStream file = File.OpenRead(xxsig))
                    {
                        // In this branch the expected value is the first 16 bytes of the signature
                        // file.
                        file.Read(sigData.Bytes, 0, 16);
                    }

                    AssemblyName n = Assembly.GetEntryAssembly().GetName();
                    // "Versions" is 8 characters, so skipping 9 also skips the separator. For
                    // C:\App\Versions\ABCDEFGHIJKLMNO\, IndexOf gives 7 and Substring(16, 15)
                    // gives ABCDEFGHIJKLMNO. A directory too short for this makes Substring throw,
                    // which the catch turns into false.
                    int index = directory.IndexOf("Versions");
                    string id = directory.Substring(index + 9, 15);
                    // The password ties the signature to both the entry assembly's full name and
                    // this directory id.
                    string password = n.ToString() + id;

                    // Derives an AES algorithm from the password with Password.GenerateAlgorithm
                    // and encrypts one 16-byte block of a fixed fill byte. The 16 bytes that come
                    // out must equal the file's bytes.
                    SymmetricAlgorithm encryptor = Password.GenerateAlgorithm(password, new ByteArray(new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 }), CipherType.AES);
                    ICryptoTransform transformer = encryptor.CreateEncryptor();
                    ByteArray clearSig = new ByteArray(16, 0x55);
                    ByteArray sigGenerated = new ByteArray(16);
                    transformer.TransformBlock(clearSig.Bytes, 0, 16, sigGenerated.Bytes, 0);
                    logger_.LogDebug("Signature: calc={0}, actual={1}", sigGenerated, sigData);

                    if (sigData.Equals(sigGenerated))
                    {
                        // Even a matching signature gives false unless LaneServices reports that
                        // version directories can be created for this lane.
                        if (LaneServices.CanCreateVersion(arguments.LaneIdentifier))
                        {
                            result = true;
                        }
                        else
                        {
                            logger_.LogError("Unable to create new version directories");
                        }
                    }
                    else
                    {
                        logger_.LogError("Directory signature failure - calc={0} actual={1}",
                            sigGenerated, sigData);
                    }
                }
                else if (File.Exists(xsig))
                {
                    string executable = Path.Combine(directory, "Zalledex.Vault.Adapter.exe");

                    // Here the whole signature file is the expected value, and it is compared with
                    // a 20-byte SHA-1 hash.
                    ByteArray sigData = new ByteArray(File.ReadAllBytes(xsig));


                    byte[] fileData = File.ReadAllBytes(executable);
                    // The executable's CRC32, written in decimal, is joined with the directory id.
                    // A CRC of 305419896 and an id of ABCDEFGHIJKLMNO give
                    // 305419896ABCDEFGHIJKLMNO, whose UTF-8 SHA-1 hash must match. Any change to
                    // the executable's bytes changes the CRC and fails the check.
                    uint crc = CRC32.Compute(fileData);


                    int index = directory.IndexOf("Versions");
                    string id = directory.Substring(index + 9, 15);

                    string crcdir = crc.ToString() + id;


                    SHA1 sha1 = new SHA1CryptoServiceProvider();
                    ByteArray sigGenerated = new ByteArray(sha1.ComputeHash(Encoding.UTF8.GetBytes(crcdir)));

                    if (sigData.Equals(sigGenerated))
                    {
                        result = true;
                    }
                    else
                    {
                        logger_.LogError("Directory signature failure - calc={0} actual={1}",
                            sigGenerated, sigData);
                    }
                }
                else if (File.Exists(sig))
                {
                    // Same CRC and SHA-1 scheme as the previous branch, but over
                    // Ixdara.Vault.Adapter.exe and checked against the Ixdara Utils2 file.
                    string file = Path.Combine(directory, "Ixdara.Vault.Adapter.exe");
                    ByteArray sigData = new ByteArray(File.ReadAllBytes(sig));

                    byte[] fileData = File.ReadAllBytes(file);
                    uint crc = CRC32.Compute(fileData);

                    int index = directory.IndexOf("Versions");
                    string id = directory.Substring(index + 9, 15);

                    string crcdir = crc.ToString() + id;
                    

                    SHA1 sha1 = new SHA1CryptoServiceProvider();
                    ByteArray sigGenerated = new ByteArray(sha1.ComputeHash(Encoding.UTF8.GetBytes(crcdir)));

                    if (sigData.Equals(sigGenerated))
                    {
                        result = true;
                    }
                    else
                    {
                        logger_.LogError("Directory signature failure - calc={0} actual={1}",
                            sigGenerated, sigData);
                    }
                }
                else
                {
                    // With no signature file at all the result stays false.
                    logger_.LogError("Directory signature failure - no sig file");
                }
            }
            catch (Exception ex)
            {
                // I/O, Substring or crypto exceptions are logged and reported as an invalid
                // directory instead of stopping the adapter.
                logger_.LogError("Unable to get directory info - {0}", ex);
            }
            return result;
        }

        /// <summary>
        /// Redirects all debug/error output to the appropriate log.
        /// </summary>
        private static void InitialiseLogging(AdapterArguments arguments)
        {
            // The host can leave TextWriters in this AppDomain's data under OUT and ERROR. The as
            // casts give null when a slot is empty or holds another type, and that console stream
            // is then left as it was.
            TextWriter stdOut = AppDomain.CurrentDomain.GetData("OUT") as TextWriter;
            TextWriter stdErr = AppDomain.CurrentDomain.GetData("ERROR") as TextWriter;
            if (stdOut != null)
            {
                Console.SetOut(stdOut);
                Console.WriteLine(">>> Console.Out for AppDomain '{0}' has been redirected",
                    AppDomain.CurrentDomain.FriendlyName);
                // appender_ is created only here, so it stays null when no OUT writer was
                // supplied.
                appender_ = new StreamAppender(Console.Out);
                appender_.Start();
            }
            if (stdErr != null)
            {
                Console.SetError(stdErr);
                Console.WriteLine(">>> Console.Error for AppDomain '{0}' has been redirected",
                    AppDomain.CurrentDomain.FriendlyName);
            }

            // Without parsed arguments the file log falls back to the _NOLANE_ log directory and
            // the name ERROR.
            if (arguments != null)
            {
                // The file log lives in the lane's log directory under the POS identifier, with
                // invalid characters removed. The seven-day span is handed to the appender.
                fileAppender_ = new TextFileAppender(LaneServices.GetLogDir(arguments.LaneIdentifier),
                    LaneServices.RemoveInvalidChars(arguments.POSIdentifier), TimeSpan.FromDays(7));
            }
            else
            {
                fileAppender_ = new TextFileAppender(LaneServices.GetLogDir("_NOLANE_"),
                    LaneServices.RemoveInvalidChars("ERROR"), TimeSpan.FromDays(7));
            }
            fileAppender_.Start();

            logger_.LogInfo("********** Logging initialised for {0} **********",
                Assembly.GetExecutingAssembly().FullName);

            LogStream.Default.MinimumLevel = LogLevel.Debug;
        }

        /// <summary>
        /// Undoes any changes made by <see cref="InitialiseLogging"/>.
        /// </summary>
        private static void FinaliseLogging()
        {
            // Both paths of InitialiseLogging set fileAppender_, so it is stopped without a check.
            // appender_ exists only when Console.Out was redirected.
            fileAppender_.Stop();
            if (appender_ != null)
            {
                appender_.Stop();
            }
        }

        /// <summary>
        /// Shared by every static method here. InitialiseLogging sets the appenders and
        /// FinaliseLogging stops them.
        /// </summary>
        private static ClassLogger logger_ = new ClassLogger();

        private static StreamAppender appender_;
        private static TextFileAppender fileAppender_;

        /// <summary>
        /// For both the lane config and the transaction journal, copies the Version0 file to its
        /// Version2 name, but only when the Version2 file is missing and the Version0 file exists.
        /// A present Version2 file is never overwritten, so repeated starts do nothing more, and
        /// the Version0 file is left in place.
        /// </summary>
        private static void UpgradeDataFiles(AdapterArguments arguments)
        {
            string configDirectory = LaneServices.GetLaneConfigDirectory(arguments.LaneIdentifier);
            string journalDirectory = LaneServices.GetLaneDataDirectory(arguments.LaneIdentifier);

            string target = LaneServices.GetLaneConfigName(arguments.POSIdentifier, DataFileVersion.Version2);
            if (!PersistentStore<LaneConfiguration>.IsPresent(target, configDirectory))
            {
                string source = LaneServices.GetLaneConfigName(arguments.POSIdentifier, DataFileVersion.Version0);
                if (PersistentStore<LaneConfiguration>.IsPresent(source, configDirectory))
                {

                    // The copy does not work when the files are being accessed.
                    // Use the PersistentStore method to access the data file int.
                    //
                    using (PersistentStore<LaneConfiguration> v0Configurations = new PersistentStore<LaneConfiguration>(source,
                        configDirectory))
                    using (PersistentStore<LaneConfiguration> v2Configurations = new PersistentStore<LaneConfiguration>(target,
                        configDirectory))
                    using (IPersistentStoreTransaction<LaneConfiguration> v0Transaction = v0Configurations.CreateTransaction(true))
                    using (IPersistentStoreTransaction<LaneConfiguration> v2Transaction = v2Configurations.CreateTransaction(false))
                    {
                        // The whole root object is moved across in one assignment, and only the
                        // target transaction is committed.
                        v2Transaction.Root = v0Transaction.Root;
                        v2Transaction.Commit();
                    }

                    logger_.LogDebug("Config file was upgraded from earlier version");
                }
            }

            // Same upgrade for the transaction journal, this time in the lane's data directory
            // instead of its config directory.
            target = LaneServices.GetLaneJournalName(arguments.POSIdentifier, DataFileVersion.Version2);
            if (!PersistentStore<TransactionJournal>.IsPresent(target, journalDirectory))
            {
                string source = LaneServices.GetLaneJournalName(arguments.POSIdentifier, DataFileVersion.Version0);
                if (PersistentStore<TransactionJournal>.IsPresent(source, journalDirectory))
                {

                    // The copy does not work when the files are being accessed.
                    // Use the PersistentStore method to access the data file int.
                    using (PersistentStore<TransactionJournal> v0Journal = new PersistentStore<TransactionJournal>(source,
                        journalDirectory))
                    using (PersistentStore<TransactionJournal> v2Journal = new PersistentStore<TransactionJournal>(target,
                        journalDirectory))
                    using (IPersistentStoreTransaction<TransactionJournal> v0Transaction = v0Journal.CreateTransaction(true))
                    using (IPersistentStoreTransaction<TransactionJournal> v2Transaction = v2Journal.CreateTransaction(false))
                    {
                        v2Transaction.Root = v0Transaction.Root;
                        v2Transaction.Commit();
                    }
                    logger_.LogDebug("Journal file was upgraded from earlier version");
                }
            }
        }
        #endregion
        //==============================================================================
    }
    //==============================================================================
}
