/*
 * Console tool that reports an instrument's host ID, its instrument model and serial number, and
 * names derived from them, and can also write these to a file. Main parses the switches into one
 * FieldFormatter for the console and one for the file, then builds a single ShowModelSerialNumber.
 * That constructor reads secure storage; when the host model is PCSERNO it falls back to
 * instrument properties or the xSAConfiguration singleton. A format left at Nothing is replaced by
 * a default chosen from the host model. The file is written before the console line, and the exit
 * code reports whether the model and serial number count as initialized.
 */
using System.IO;
using System.Text;

using Keysight.SA.InstConfInterfaces;

using Xsa.InstConfiguration;

namespace ShowModelSerialNumber
{
    using System;

    public class ShowModelSerialNumber
    {
        private static void Main(string[] args)
        {
            FieldFormatter consoleFormat;
            FieldFormatter fileFormat;
            string filename;

            // On a help request or an unknown switch, usage is shown and Main returns before
            // secure storage is read.
            if (!ParseArgs(args, out consoleFormat, out filename, out fileFormat))
            {
                ShowUsage();
                return;
            }

            var sms = new ShowModelSerialNumber();

            // Nothing here means no field was selected, for example with no /cf or with '/cf D'.
            // When secure storage was not initialized the host model stays '0', so the non-PCSERNO
            // default is used.
            if (consoleFormat.Fields == ShowFieldsEnum.Nothing)
            {
                consoleFormat.Fields = sms.HostIdModelNumber == "PCSERNO" ? ShowFieldsEnum.DefaultGenericPC : ShowFieldsEnum.DefaultNimitz;
            }

            if (fileFormat.Fields == ShowFieldsEnum.Nothing)
            {
                fileFormat.Fields = sms.HostIdModelNumber == "PCSERNO" ? ShowFieldsEnum.DefaultGenericPC : ShowFieldsEnum.DefaultNimitz;
                // DefaultFileFormat is ORed into Fields after construction, so ShowNames,
                // Multiline and the separator keep the values the formatter was built with.
                fileFormat.Fields |= ShowFieldsEnum.DefaultFileFormat;
            }

            // write file if filename given
            if (!string.IsNullOrEmpty(filename))
            {
                // Write reports its own errors on stderr, so the console output and the exit code
                // still follow a failed file write.
                sms.Write(filename, fileFormat);
            }

            // write console output
            Console.WriteLine(sms.ToString(consoleFormat));

            Environment.ExitCode = sms.IsSecureStorageInitialized ? 0 : -1;
        }

        private static void ShowUsage()
        {
            var sb = new StringBuilder();
            sb.AppendLine("Show model and serial number information for an X-Series instrument.");
            sb.AppendLine("Command line: ShowModelSerialNumber [/?] [/cf <flags>] [/f <file>] [/ff <flags>]");
            sb.AppendLine();
            sb.AppendLine("Arguments:");
            sb.AppendLine("  /? or /h    : show this usage information");
            sb.AppendLine("  /cf <flags> : console output format (see format flags below, if not specified, uses 'D')");
            sb.AppendLine("  /f <file>   : fully qualified name of the output file (if not specified, not file is created)");
            sb.AppendLine("  /ff <flags> : file output format (see format flags below, if not specified, uses 'D,DF')");
            sb.AppendLine();
            sb.AppendLine("Exit Code:");
            sb.AppendLine("   0  : OK");
            sb.AppendLine("  -1  : Model and serial number have not been initialized");
            sb.AppendLine();
            sb.AppendLine("Format Flags:");
            foreach (var item in FieldFormatter.ShowFieldsEncoding)
            {
                sb.AppendLine("  " + item);
            }

            Console.Write(sb.ToString());
        }

        private static bool ParseArgs(string[] args, out FieldFormatter consoleFormat, out string filename, out FieldFormatter fileFormat)
        {
            // By default the console is single-line without names and the file is multi-line with
            // names; both use ': ' and start at Nothing, so Main fills in the fields.
            consoleFormat = new FieldFormatter(ShowFieldsEnum.Nothing, false, false);
            filename = null;
            fileFormat = new FieldFormatter(ShowFieldsEnum.Nothing, true, true);

            for (int i = 0; i < args.Length; i++)
            {
                // Only the switch name is lower-cased for matching. The value after it is passed
                // on unchanged, so the filename keeps its case, and a repeated switch replaces the
                // earlier value.
                string arg = args[i].ToLowerInvariant();
                switch (arg)
                {
                    case "/?":
                    case "-?":
                    case "/h":
                    case "-h":
                        return false;
                    case "/cf":
                    case "-cf":
                        // A value switch with nothing after it is ignored. For example, '/cf HS,IS
                        // /f' sets the console format and leaves filename null.
                        if (i + 1 < args.Length)
                        {
                            consoleFormat = new FieldFormatter(args[i + 1]);
                            i++;
                        }

                        break;
                    case "/f":
                    case "-f":
                        if (i + 1 < args.Length)
                        {
                            filename = args[i + 1];
                            i++;
                        }

                        break;
                    case "/ff":
                    case "-ff":
                        if (i + 1 < args.Length)
                        {
                            fileFormat = new FieldFormatter(args[i + 1]);
                            i++;
                        }

                        break;
                    // Anything else is an error that leads to the usage text, including a stray
                    // value such as a bare filename.
                    default:
                        Console.Error.WriteLine(string.Format("Error - unknown command line argument '{0}'", arg));
                        Console.Error.WriteLine();
                        return false;
                }
            }

            return true;
        }
        
        /// <summary>
        /// Secure storage is read only when both its model number and serial number are valid;
        /// otherwise every number stays '0'. GetInfoFromSecureStorage may change
        /// IsSecureStorageInitialized again.
        /// </summary>
        public ShowModelSerialNumber()
        {
            this.HostIdModelNumber = "0";
            this.HostIdSerialNumber = "0";
            this.InstModelNumber = "0";
            this.InstSerialNumber = "0";

            this.IsSecureStorageInitialized = Keysight.SA.Ccl.Pal.SecureStorage.IsModelNumberValid && Keysight.SA.Ccl.Pal.SecureStorage.IsSerialNumberValid;
            if (this.IsSecureStorageInitialized)
            {
                GetInfoFromSecureStorage();
            }
        }

        private string CompanyName
        {
            get
            {
                return ProductNames.GetDefaultCompanyForModel(InstModelNumber);
            }
        }

        private string CompanyPrefix
        {
            get
            {
                // Uses the upper-cased first letter of the company name, or 'K' when the lookup
                // returns null or empty.
                if (!string.IsNullOrEmpty(this.CompanyName))
                {
                    return this.CompanyName.Substring(0, 1).ToUpperInvariant();
                }
                else
                {
                    return "K";
                }
            }
        }

        private string ComputerName
        {
            get
            {
                // Builds prefix-MODEL-suffix, where suffix is the last five serial characters, the
                // whole serial if it is shorter, or '00000' if it is null or empty. For example,
                // prefix 'K', model 'ab1' and serial 'XY12345678' give 'K-AB1-45678', and serial
                // '12' gives 'K-AB1-12'.
                string suffix = "00000";

                if (!string.IsNullOrEmpty(InstSerialNumber))
                {
                    if (InstSerialNumber.Length < 5)
                    {
                        suffix = InstSerialNumber;
                    }
                    else
                    {
                        suffix = InstSerialNumber.Substring(InstSerialNumber.Length - 5);
                    }
                }

                return string.Format("{0}-{1}-{2}", CompanyPrefix, this.InstModelNumber.ToUpperInvariant(), suffix);
            }
        }

        private bool IsSecureStorageInitialized { get; set; }

        private string HostID
        {
            get
            {
                // Joined with a bare comma, so in single-line output this value's comma sits
                // beside the ', ' field separators.
                return string.Format("{0},{1}", HostIdModelNumber, HostIdSerialNumber);
            }
        }

        private string HostIdModelNumber { get; set; }

        private string HostIdSerialNumber { get; set; }

        private string InstModelNumber { get; set; }

        private string InstModelName
        {
            get
            {
                return ProductNames.GetModelNameFromModelNumber(InstModelNumber, RegAndConfigHelper.OnProductNameValueAccessError);
            }
        }
        
        private string InstSerialNumber { get; set; }

        private void GetInfoFromSecureStorage()
        {
            HostIdModelNumber = Keysight.SA.Ccl.Pal.SecureStorage.ModelNumber.ToUpperInvariant();
            HostIdSerialNumber = Keysight.SA.Ccl.Pal.SecureStorage.SerialNumber.ToUpperInvariant();

            // For a PCSERNO host model the host values are not copied to the instrument fields.
            // The status is reset, and the numbers come from instrument properties or, failing
            // that, from the configuration file.
            if (HostIdModelNumber == "PCSERNO")
            {
                // always need to check the config for this crazy setting
                IsSecureStorageInitialized = false;

                // try to get overrides
                string model;
                string serialNo;
                // Both lookups must succeed before either value is used; otherwise
                // GetInfoFromConfigFile sets both numbers and the status.
                if (Keysight.SA.Ccl.Pal.SecureStorage.TryGetInstrumentProperty(Keysight.SA.Ccl.ConfigFile.SecureStorageFieldKey.InstrumentModel, out model) &&
                    Keysight.SA.Ccl.Pal.SecureStorage.TryGetInstrumentProperty(Keysight.SA.Ccl.ConfigFile.SecureStorageFieldKey.InstrumentSerialNumber, out serialNo))
                {
                    InstModelNumber = model;
                    InstSerialNumber = serialNo;
                    IsSecureStorageInitialized = true; // show instrument property as though we are initialized
                }
                else
                {
                    GetInfoFromConfigFile();
                }
            }
            else
            {
                // Any other host model is taken as the instrument's own model and serial number,
                // already upper-cased.
                InstModelNumber = HostIdModelNumber;
                InstSerialNumber = HostIdSerialNumber;
            }
        }

        private void GetInfoFromConfigFile()
        {
            // create the instance, if it hasn't been creatd yet 
            xSAConfiguration.CreateInstance();

            // get the instance configuration reference, to read the model
            IxSAConfiguration thisConfig = xSAConfiguration.Instance;
            // CreateInstance returns the existing singleton when there is one. The status counts
            // as initialized only when host ID is enabled and the config's model name is non-empty
            // and not PCSERNO. The numbers are copied regardless of the status.
            this.IsSecureStorageInitialized = thisConfig.HostIdEnabled && !string.IsNullOrEmpty(thisConfig.ModelName) && thisConfig.ModelName != "PCSERNO";
            InstModelNumber = thisConfig.ModelNumber;
            InstSerialNumber = thisConfig.SerialNumber;
        }

        private void Write(string filename, FieldFormatter fileFormat)
        {
            try
            {
                // An existing file is deleted and then recreated. Any exception from the delete,
                // create or write is caught and printed on stderr with its type name and message.
                if (File.Exists(filename))
                {
                    File.Delete(filename);
                }

                using (var sw = File.CreateText(filename))
                {
                    sw.Write(this.ToString(fileFormat));
                }
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine(string.Format("Error writing file: {0}", filename) + Environment.NewLine +
                    string.Format("   {0}: {1}", ex.GetType().Name, ex.Message));
            }
        }

        public override string ToString()
        {
            // Uses the same model-dependent default field set as Main, single-line and without
            // names.
            bool isNimitzBasedInstrument = this.HostIdModelNumber != "PCSERNO";
            return this.ToString(new FieldFormatter(isNimitzBasedInstrument ? ShowFieldsEnum.DefaultNimitz : ShowFieldsEnum.DefaultGenericPC, false, false));
        }

        public string ToString(FieldFormatter formatter)
        {
            // Fields always come out in this fixed order, whatever order the mnemonics were given
            // in, and AddField skips the ones not selected. The new builder keeps the first field
            // free of a leading comma.
            StringBuilder sb = new StringBuilder();
            formatter.AddField(sb, ShowFieldsEnum.SSStatus, "SecureStorage", this.IsSecureStorageInitialized ? "Initialized" : "Not Initialized");
            formatter.AddField(sb, ShowFieldsEnum.HostID, "HostID", this.HostID);
            formatter.AddField(sb, ShowFieldsEnum.HostIdModelNumber, "HostModelNumber", this.HostIdModelNumber);
            formatter.AddField(sb, ShowFieldsEnum.HostIdSerialNumber, "HostIdSerialNumber", this.HostIdSerialNumber);
            formatter.AddField(sb, ShowFieldsEnum.InstModelNumber, "InstModelNumber", this.InstModelNumber);
            formatter.AddField(sb, ShowFieldsEnum.InstSerialNumber, "InstSerialNumber", this.InstSerialNumber);
            formatter.AddField(sb, ShowFieldsEnum.CompanyName, "CompanyName", this.CompanyName);
            formatter.AddField(sb, ShowFieldsEnum.CompanyPrefix, "CompanyPrefix", this.CompanyPrefix);
            formatter.AddField(sb, ShowFieldsEnum.ComputerName, "ComputerName", this.ComputerName);
            formatter.AddField(sb, ShowFieldsEnum.InstModelName, "InstModelName", this.InstModelName);
            return sb.ToString();
        }
    }
}
