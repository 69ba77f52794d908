/*
 * Turns a list of short mnemonics into a set of ShowFieldsEnum flags and three layout settings,
 * then uses them to append name/value pairs to a StringBuilder. A static constructor fills two
 * sorted tables once per process: one maps each mnemonic to a flag, the other maps each flag to
 * its help text. The string constructor ORs together the flags of every recognised mnemonic. It
 * then copies the layout bits into ShowNames, Multiline and NameValueSeparator and strips them, so
 * Fields keeps only field selections. Callers then invoke AddField once per candidate field, and
 * each call writes output only when that field is selected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace ShowModelSerialNumber
{
    public class FieldFormatter
    {
        /// <summary>
        /// Keys are upper-case because the string constructor upper-cases its input before looking
        /// it up. Because the dictionary is sorted, ShowFieldsEncoding lists the mnemonics in key
        /// order.
        /// </summary>
        private static SortedDictionary<string, ShowFieldsEnum> _showFieldsParseTable;
        /// <summary>
        /// Holds the help text for each flag; a flag that is missing here is left out of
        /// ShowFieldsEncoding even if it has a mnemonic.
        /// </summary>
        private static SortedDictionary<ShowFieldsEnum, string> _showFieldsDescriptions;

        // Setup the tables (static initializer)
        static FieldFormatter()
        {
            // Add throws on a duplicate key, so repeating a mnemonic or a flag in either table
            // makes type initialization fail, and every later use of FieldFormatter then throws.
            _showFieldsParseTable = new SortedDictionary<string, ShowFieldsEnum>();
            _showFieldsDescriptions = new SortedDictionary<ShowFieldsEnum, string>();

            // 'D' maps to Nothing, so given alone it leaves Fields at Nothing, which Main treats
            // as a request for the model-dependent default field set.
            _showFieldsParseTable.Add("D", ShowFieldsEnum.Nothing);
            _showFieldsParseTable.Add("DN", ShowFieldsEnum.DefaultNimitz);
            _showFieldsParseTable.Add("DG", ShowFieldsEnum.DefaultGenericPC);
            _showFieldsParseTable.Add("DF", ShowFieldsEnum.DefaultFileFormat);

            _showFieldsParseTable.Add("H", ShowFieldsEnum.HostID);
            _showFieldsParseTable.Add("HA", ShowFieldsEnum.HostIdAll);
            _showFieldsParseTable.Add("HM", ShowFieldsEnum.HostIdModelNumber);
            _showFieldsParseTable.Add("HS", ShowFieldsEnum.HostIdSerialNumber);

            _showFieldsParseTable.Add("C", ShowFieldsEnum.CompanyName);
            _showFieldsParseTable.Add("P", ShowFieldsEnum.CompanyPrefix);
            _showFieldsParseTable.Add("N", ShowFieldsEnum.ComputerName);

            _showFieldsParseTable.Add("I", ShowFieldsEnum.InstAll);
            _showFieldsParseTable.Add("IM", ShowFieldsEnum.InstModelNumber);
            _showFieldsParseTable.Add("IS", ShowFieldsEnum.InstSerialNumber);
            _showFieldsParseTable.Add("IN", ShowFieldsEnum.InstModelName);

            _showFieldsParseTable.Add("S", ShowFieldsEnum.SSStatus);

            _showFieldsParseTable.Add("A", ShowFieldsEnum.All);

            // These five mnemonics set layout rather than select fields; the string constructor
            // reads them into properties and then clears them from Fields.
            _showFieldsParseTable.Add("ML", ShowFieldsEnum.MultiLine);
            _showFieldsParseTable.Add("FN", ShowFieldsEnum.FieldNames);

            _showFieldsParseTable.Add("SS", ShowFieldsEnum.SeparatorSpace);
            _showFieldsParseTable.Add("SC", ShowFieldsEnum.SeparatorColon);
            _showFieldsParseTable.Add("SE", ShowFieldsEnum.SeparatorEqual);

            // description lookups by enum (nominally from the command line mnemonics)
            _showFieldsDescriptions.Add(ShowFieldsEnum.Nothing, "Default output based on HPP type");
            _showFieldsDescriptions.Add(ShowFieldsEnum.All, "Show all fields");

            _showFieldsDescriptions.Add(ShowFieldsEnum.CompanyName, "Default company name for this model");
            _showFieldsDescriptions.Add(ShowFieldsEnum.CompanyPrefix, "Prefix used in the computer Name based on the default company name");
            _showFieldsDescriptions.Add(ShowFieldsEnum.ComputerName, "Default computer name based on company, model, and serial number");

            _showFieldsDescriptions.Add(ShowFieldsEnum.DefaultGenericPC, "Default output for instruments with Host ID model = PCSERNO");
            _showFieldsDescriptions.Add(ShowFieldsEnum.DefaultNimitz, "Default output for Nimitz based instruments (Host ID model != PCSERNO");
            _showFieldsDescriptions.Add(ShowFieldsEnum.DefaultFileFormat, "Default file format - multiline, include field names, ': ' separator");

            _showFieldsDescriptions.Add(ShowFieldsEnum.HostID, "Host ID as shown in the License Manager");
            _showFieldsDescriptions.Add(ShowFieldsEnum.HostIdAll, "All Host ID fields (this result is redundant information)");
            _showFieldsDescriptions.Add(ShowFieldsEnum.HostIdModelNumber, "Host ID model number");
            _showFieldsDescriptions.Add(ShowFieldsEnum.HostIdSerialNumber, "Host ID serial number");

            _showFieldsDescriptions.Add(ShowFieldsEnum.InstAll, "Show all instrument fields");
            _showFieldsDescriptions.Add(ShowFieldsEnum.InstModelNumber, "Instrument model number");
            _showFieldsDescriptions.Add(ShowFieldsEnum.InstSerialNumber, "Instrument serial number");
            _showFieldsDescriptions.Add(ShowFieldsEnum.InstModelName, "Instrument model name");

            _showFieldsDescriptions.Add(ShowFieldsEnum.SSStatus, "Initialization status (have model and serial number been initialized?)");

            _showFieldsDescriptions.Add(ShowFieldsEnum.MultiLine, "Output has each field on a separate line");
            _showFieldsDescriptions.Add(ShowFieldsEnum.FieldNames, "Include field names in output");

            _showFieldsDescriptions.Add(ShowFieldsEnum.SeparatorSpace, "Include spaces in field name/value separator (': ' or ' = '");
            _showFieldsDescriptions.Add(ShowFieldsEnum.SeparatorColon, "Use ':' as the field name/value separator");
            _showFieldsDescriptions.Add(ShowFieldsEnum.SeparatorEqual, "Use '=' as the field name/value separator");
        }

        /// <summary>
        /// Contructor for FieldFormatter.
        /// </summary>
        /// <param name="argValue">String of comma separated format conmmands to set ShowFieldsEnum values. If there are not multi-line commands, will be in a single line comma separated</param>
        public FieldFormatter(string argValue)
        {
            // Starting from Nothing means an empty, separator-only or all-unknown argument ends as
            // Nothing, the same result as 'D'.
            this.Fields = ShowFieldsEnum.Nothing;

            // parse the arguments
            string[] cmds = argValue.ToUpperInvariant().Split(new[] { '|', '/', ',', ';', ':', ' ' }, StringSplitOptions.RemoveEmptyEntries);
            // Upper-casing matches the table keys, so 'ml,fn' works like 'ML,FN', and doubled
            // separators produce no empty pieces. Unknown mnemonics are skipped without an error,
            // and repeating one has no extra effect because OR is idempotent.
            foreach (string cmd in cmds)
            {
                if (_showFieldsParseTable.ContainsKey(cmd))
                {
                    this.Fields |= _showFieldsParseTable[cmd];
                }
            }

            // The layout flags must be read before the mask at the end clears them. For example,
            // 'HS,FN,ML' sets ShowNames and Multiline to true and keeps HostIdSerialNumber as the
            // selected field.
            this.ShowNames = IsInMask(ShowFieldsEnum.FieldNames, this.Fields);
            this.Multiline = IsInMask(ShowFieldsEnum.MultiLine, this.Fields);

            // figure the separator up
            if (IsInMask((ShowFieldsEnum.SeparatorSpace | ShowFieldsEnum.SeparatorColon), this.Fields))
            {
                // SS with SC wins first, then SS with SE, then SC alone, then SE alone. So 'SC,SE'
                // gives ':', while 'SS' alone or no separator mnemonic at all falls through to the
                // ': ' default.
                this.NameValueSeparator = ": ";
            }
            else if (IsInMask((ShowFieldsEnum.SeparatorSpace | ShowFieldsEnum.SeparatorEqual), this.Fields))
            {
                this.NameValueSeparator = " = ";
            }
            else if (IsInMask((ShowFieldsEnum.SeparatorColon), this.Fields))
            {
                this.NameValueSeparator = ":";
            }
            else if (IsInMask((ShowFieldsEnum.SeparatorEqual), this.Fields))
            {
                this.NameValueSeparator = "=";
            }
            else
            {
                this.NameValueSeparator = ": ";
            }

            // now clear out the formatting bits so that we just have a good list of field directives
            this.Fields &= ~(ShowFieldsEnum.MultiLine |
                ShowFieldsEnum.FieldNames |
                ShowFieldsEnum.SeparatorSpace |
                ShowFieldsEnum.SeparatorColon |
                ShowFieldsEnum.SeparatorEqual);
        }

        /// <summary>
        /// Programatic constructor for FieldFormatter
        /// </summary>
        /// <param name="fields">Fields to include in the output</param>
        /// <param name="showNames">Include field names in the output</param>
        /// <param name="multiline">True if multi-line output, false if comma separated</param>
        /// <param name="nameValueSeparator">Separator to use between field name and value</param>
        public FieldFormatter(ShowFieldsEnum fields, bool showNames, bool multiline, string nameValueSeparator = ": ")
        {
            // Takes the values as given, with no parsing and no stripping of layout bits;
            // ParseArgs uses this form to build its defaults.
            this.Fields = fields;
            this.ShowNames = showNames;
            this.Multiline = multiline;
            this.NameValueSeparator = nameValueSeparator;
        }

        /// <summary>
        /// ShowFieldsEnum bits set for output options
        /// </summary>
        public ShowFieldsEnum Fields { get; set; }

        /// <summary>
        /// True if field names should be included in output.
        /// </summary>
        public bool ShowNames { get; set; }

        /// <summary>
        /// True if newlines should be used instead of comma separators for output.
        /// </summary>
        public bool Multiline { get; set; }

        /// <summary>
        /// Separator used to spearate the field name from the field value in ShowNames mode.
        /// </summary>
        public string NameValueSeparator { get; set; }

        /// <summary>
        /// Appends nothing unless every bit of field is set in Fields. The comma test looks at the
        /// builder's current length, so the builder must start empty or the first field gets a
        /// leading ', '. For example, in single-line mode with ShowNames on and ': ', fields A=1
        /// and B=2 give 'A: 1, B: 2'. In multi-line mode each pair ends with a newline and no
        /// commas are written.
        /// </summary>
        public void AddField(StringBuilder output, ShowFieldsEnum field, string fieldName, string value)
        {
            if (!IsInMask(field, this.Fields))
            {
                return;
            }

            if (!Multiline && output.Length > 0)
            {
                output.Append(", ");
            }

            if (this.ShowNames)
            {
                output.Append(fieldName + this.NameValueSeparator);
            }

            output.Append(value);
            
            if (Multiline)
            {
                output.AppendLine();
            }
        }

        /// <summary>
        /// True when every bit of value is also set in mask. A composite such as
        /// SeparatorSpace|SeparatorColon therefore matches only when both bits are present, and
        /// extra bits in the mask do not prevent a match.
        /// </summary>
        public static bool IsInMask(ShowFieldsEnum value, ShowFieldsEnum mask)
        {
            return (value & mask) == value;
        }

        /// <summary>
        /// Builds the help text from two fixed intro lines followed by one line per described
        /// mnemonic, in sorted key order. Each key is right-aligned to two columns, so 'D' prints
        /// as '   D - ...'.
        /// </summary>
        public static string[] ShowFieldsEncoding
        {
            get
            {
                List<string> encoding = new List<string>();
                encoding.Add("Output formatting is controlled by a comma seperated list of mnenonics. The mnemonics ignore case and");
                encoding.Add("the list cannot contain any embeded spaces. The list of mnemonics is:");
                foreach (var item in _showFieldsParseTable)
                {
                    if (_showFieldsDescriptions.ContainsKey(item.Value))
                    {
                        encoding.Add(string.Format("  {0,2} - {1}", item.Key, _showFieldsDescriptions[item.Value]));
                    }
                }

                return encoding.ToArray();
            }
        }

        /// <summary>
        /// Debug summary only; Fields is printed with the enum's own ToString, and the separator is
        /// not included.
        /// </summary>
        public override string ToString()
        {
            return string.Format("Multi-line={0}, Field Names={1}, Fields={2}", Multiline ? "Y" : "N", ShowNames ? "Y" : "N", Fields);
        }
    }
}
