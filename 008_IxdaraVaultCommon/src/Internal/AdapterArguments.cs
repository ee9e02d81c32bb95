using Microsoft.Win32;
using GardaZo.POD;
using GardaZo.POD.Logging;
using System.Security.AccessControl;
using System.Security.Principal;

namespace Ixdara.Vault.Common.Internal
{
	/// <summary>
	/// Encapsulation of the arguments needed to initialize the adapter code.
	/// </summary>
	public class AdapterArguments
	{
		/// <summary>
		/// Default value for the POS ID.
		/// </summary>
		public const string DefaultPOSID = "default";

		/// <summary>
		/// Library interface version 1.0.
		/// </summary>
		public const string LibraryInterfaceVersion1 = "v1";

		/// <summary>
		/// Library interface version 2.0.
		/// </summary>
		public const string LibraryInterfaceVersion2 = "v2";

		/// <summary>
		/// Ctor.
		/// </summary>
		/// <param name="posIdentifier">The POS ID to use.</param>
		/// <param name="laneIdentifier">The lane ID to use.</param>
		/// <param name="sessionPort">The port to target messages for session library to.</param>
		/// <param name="printPort">The port to target messages for print library to.</param>
		/// <param name="merchantIndex">The merchant specific to use.</param>
		/// <param name="posControlledPrinting">True if POS is to controlling printing receipts via printOnReceipt events etc.</param>
		public AdapterArguments(string posIdentifier, string laneIdentifier, int sessionPort, int printPort, int merchantIndex, bool posControlledPrinting)
		{
			POSIdentifier = posIdentifier;
			LaneIdentifier = laneIdentifier;
			SessionPort = sessionPort;
			PrintPort = printPort;
			MerchantIndex = merchantIndex;
			POSControlledPrinting = posControlledPrinting;
			// This constructor always selects v2, while FromCommandLine with exactly six arguments
			// selects v1.
			this.LibraryInterfaceVersion = LibraryInterfaceVersion2;
		}

		/// <summary>
		/// Ctor.
		/// </summary>
		/// <param name="posIdentifier">The POS ID to use.</param>
		/// <param name="laneIdentifier">The lane ID to use.</param>
		/// <param name="sessionPort">The port to target messages for session library to.</param>
		/// <param name="printPort">The port to target messages for print library to.</param>
		/// <param name="merchantIndex">The merchant specific to use.</param>
		/// <param name="posControlledPrinting">True if POS is to controlling printing receipts via printOnReceipt events etc.</param>
		/// <param name="libraryInterfaceVersion">Label of the interface version to use. This also decides which XML file to read.</param>
		public AdapterArguments(string posIdentifier, string laneIdentifier, int sessionPort, int printPort, int merchantIndex, bool posControlledPrinting, string libraryInterfaceVersion)
		{
			POSIdentifier = posIdentifier;
			LaneIdentifier = laneIdentifier;
			SessionPort = sessionPort;
			PrintPort = printPort;
			MerchantIndex = merchantIndex;
			POSControlledPrinting = posControlledPrinting;
			LibraryInterfaceVersion = libraryInterfaceVersion;
		}

        /// <summary>
        /// To be called from main.
        /// </summary>
        /// <param name="args">The application args.</param>
        /// <returns>Instantiated AdapterArgs or null if couldn't create it from arguments.</returns>
        public static AdapterArguments FromCommandLine(string[] args)
        {
            // Order:
            // [0] - posIdentifier
            // [1] - laneIdentifier
            // [2] - sessionPort
            // [3] - printPort
            // [4] - useInMerchantIndex
            // [5] - posControlledPrinting
            // [6] - libraryInterfaceVersion
            if (args.Length < 6)
            {
                // Fewer than six arguments yields null instead of throwing, so callers must check
                // for null.
                return null;
            }
            else if (args.Length == 6)
            {
                // Six arguments means the caller predates the interface-version argument, so v1 is
                // assumed. Bad numbers or booleans throw FormatException from Parse.
                return new AdapterArguments(
                    args[0],
                    args[1],
                    int.Parse(args[2]),
                    int.Parse(args[3]),
                    int.Parse(args[4]),
                    bool.Parse(args[5]),
                    AdapterArguments.LibraryInterfaceVersion1);
            }
            else
            {
                // Arguments beyond the seventh are ignored, and args[6] is taken as the version
                // label without any check.
                return new AdapterArguments(
                    args[0],
                    args[1],
                    int.Parse(args[2]),
                    int.Parse(args[3]),
                    int.Parse(args[4]),
                    bool.Parse(args[5]),
                    args[6]);
            }
        }

		/// <summary>
		/// Produces the args as a string array so it can be loaded as a process.
		/// </summary>
		/// <returns>A string that represnts the command line args for an Adapter (V100) process.</returns>
		public string[] ToCommandLine
		{
			// The order here must stay the same as the order FromCommandLine reads. Always seven
			// entries are produced, so a round trip keeps the version. bool.ToString gives
			// "True"/"False", which bool.Parse accepts.
			get
			{
				// Order:
				// [0] - posIdentifier
				// [1] - laneIdentifier
				// [2] - sessionPort
				// [3] - printPort
				// [4] - useInMerchantIndex
				// [5] - posControlledPrinting
				// [6] - libraryInterfaceVersion
				return new string[] 
				{
					POSIdentifier,
					LaneIdentifier,
					SessionPort.ToString(),
					PrintPort.ToString(),
					MerchantIndex.ToString(),
					POSControlledPrinting.ToString(),
					LibraryInterfaceVersion
				};
			}
		}

		private string posIdentifier_;
		/// <summary>
		/// The POS ID to use.
		/// </summary>
		public string POSIdentifier {
            get { return posIdentifier_; }
            private set { posIdentifier_ = value; }
        }

		private string laneIdentifier_;
		/// <summary>
		/// The lane ID to use.
		/// </summary>
		public string LaneIdentifier {
            get { return laneIdentifier_; }
            private set { laneIdentifier_ = value; }
        }

		private int sessionPort_;
		/// <summary>
		/// The port to use for communication with session library.
		/// </summary>
		public int SessionPort {
            get { return sessionPort_; }
            private set { sessionPort_ = value; }
        }

		private int printPort_;
		/// <summary>
		/// The port to use for communication with the print library.
		/// </summary>
		public int PrintPort {
            get { return printPort_; }
            private set { printPort_ = value; }
        }

		private int merchantIndex_;
		/// <summary>
		/// The merchant index to use.
		/// </summary>
		public int MerchantIndex {
            get { return merchantIndex_; }
            private set { merchantIndex_ = value; }
        }
		
		private bool posControlledPrinting_;
		/// <summary>
		/// True if POS is to controlling printing receipts via printOnReceipt events etc.
		/// </summary>
		public bool POSControlledPrinting {
            get { return posControlledPrinting_; }
            private set { posControlledPrinting_ = value; }
        }
		
		/// <summary>
		/// The session identifier is the lane identifier concatenated with the posIdentifier.
		/// </summary>
		public string SessionIdentifier
		{
			get
			{
				// Only a non-default POS ID is appended, e.g. lane "L1" with POS "P2" gives
				// "L1:P2", and with "default" it gives "L1".
				if (POSIdentifier != DefaultPOSID)
				{
					return string.Format("{0}:{1}", LaneIdentifier, POSIdentifier);
				}
				else
				{
					return LaneIdentifier;
				}
			}
		}
		
		private string libraryInterfaceVersion_;
		/// <summary>
		/// Label to describe the verson of library interface being used. This describes how to read the data file.
		/// </summary>
		public string LibraryInterfaceVersion {
            get { return libraryInterfaceVersion_; }
            private set { libraryInterfaceVersion_ = value; }
        }

		/// <summary>
		/// Override ToString default.
		/// </summary>
		public override string ToString()
		{
			// The fields are joined with spaces and not quoted, so identifiers containing spaces
			// cannot be split back apart from this text.
			return string.Format("{0} {1} {2} {3} {4} {5} {6}",
				POSIdentifier,
				LaneIdentifier,
				SessionPort,
				PrintPort,
				MerchantIndex,
				POSControlledPrinting,
				LibraryInterfaceVersion);
		}
    }
}
