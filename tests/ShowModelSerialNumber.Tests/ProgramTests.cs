/*
 * Starts the built ShowModelSerialNumber.dll under dotnet and checks its stdout, stderr, exit code
 * and written file; Run writes each test's storage and configuration text to a per-instance temp
 * folder and passes the paths through SECURE_STORAGE_FILE and XSA_CONFIG_FILE, with null text
 * passing a null path.
 */
using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace ShowModelSerialNumber.Tests
{
    /// <summary>
    /// Runs the built program as its users do, with the stand-ins' files written to a temp folder.
    /// </summary>
    public class ProgramTests
    {
        /// <summary>
        /// Nimitz keeps its own model and serial; with GenericPc's PCSERNO model the tests expect
        /// the instrument fields to come from storage properties or the configuration.
        /// </summary>
        private const string Nimitz = "ModelNumber=N9020B\nSerialNumber=MY12345678";
        private const string GenericPc = "ModelNumber=PCSERNO\nSerialNumber=PC1234";

        private readonly string _folder = Directory.CreateTempSubdirectory("sms").FullName;

        private (string Out, string Err, int ExitCode) Run(string secureStorage, string config, params string[] args)
        {
            var psi = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true, RedirectStandardError = true };
            psi.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "ShowModelSerialNumber.dll"));
            foreach (string arg in args)
            {
                psi.ArgumentList.Add(arg);
            }

            psi.Environment["SECURE_STORAGE_FILE"] = Write("storage.txt", secureStorage);
            psi.Environment["XSA_CONFIG_FILE"] = Write("config.txt", config);
            using (var process = Process.Start(psi))
            {
                // Stderr is read asynchronously while stdout drains, so neither full pipe can
                // block the child before WaitForExit.
                var err = process.StandardError.ReadToEndAsync();
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                return (output, err.Result, process.ExitCode);
            }
        }

        private string Write(string name, string content)
        {
            if (content == null)
            {
                return null;
            }

            string path = Path.Combine(_folder, name);
            File.WriteAllText(path, content);
            return path;
        }

        [Fact]
        public void UsageListsMnemonicsAndUnknownArgumentIsAnError()
        {
            var usage = Run(Nimitz, null, "/?");
            Assert.Contains("Format Flags:", usage.Out);
            Assert.Contains("  DN - Default output for Nimitz", usage.Out);

            // An unknown argument should print an error on stderr plus the /? usage on stdout.
            var unknown = Run(Nimitz, null, "/x");
            Assert.StartsWith("Error - unknown command line argument '/x'", unknown.Err);
            Assert.Equal(usage.Out, unknown.Out);
        }

        [Fact]
        public void NimitzDefaultShowsHostIdAndComputerName()
        {
            // K-N9020B-45678 joins a K prefix, the model number and the last five characters of
            // MY12345678.
            var result = Run(Nimitz, null);
            Assert.Equal("N9020B, MY12345678, K-N9020B-45678" + Environment.NewLine, result.Out);
            Assert.Equal(0, result.ExitCode);
        }

        [Fact]
        public void GenericPcTakesInstrumentFromSecureStorageProperties()
        {
            // The instrument model and serial come from the InstrumentModel and
            // InstrumentSerialNumber properties.
            var result = Run(GenericPc + "\nInstrumentModel=N9030B\nInstrumentSerialNumber=MY99887766", null);
            Assert.Equal("PCSERNO, PC1234, N9030B, MY99887766, Keysight" + Environment.NewLine, result.Out);
            Assert.Equal(0, result.ExitCode);
        }

        [Theory]
        [InlineData("true", 0)]
        [InlineData("false", 255)]
        public void GenericPcTakesInstrumentFromConfiguration(string hostIdEnabled, int exitCode)
        {
            // Output is the same in both rows; only the exit code follows HostIdEnabled.
            var result = Run(GenericPc, "ModelNumber=N9020B\nSerialNumber=SG55544433\nModelName=N9020B\nHostIdEnabled=" + hostIdEnabled);
            Assert.Equal("PCSERNO, PC1234, N9020B, SG55544433, Keysight" + Environment.NewLine, result.Out);
            Assert.Equal(exitCode, result.ExitCode);
        }

        [Fact]
        public void NoSecureStorageLeavesFieldsAtZero()
        {
            // Without a storage file each field prints 0, giving K-0-0, and the exit code is 255.
            var result = Run(null, null);
            Assert.Equal("0, 0, K-0-0" + Environment.NewLine, result.Out);
            Assert.Equal(255, result.ExitCode);
        }

        [Fact]
        public void ConsoleFormatChoosesFieldsNamesLinesAndSeparator()
        {
            // ML puts each field on its own line, FN adds names and SE uses '='; the output ends
            // with an empty line.
            var result = Run(Nimitz, null, "/cf", "hm,in,ML,FN,SE");
            Assert.Equal("HostModelNumber=N9020B" + Environment.NewLine + "InstModelName=MXA" + Environment.NewLine + Environment.NewLine, result.Out);
        }

        [Fact]
        public void FileOutputUsesFileFormatAndReportsWriteErrors()
        {
            string file = Path.Combine(_folder, "out.txt");
            // The file gets named fields, one per line with ': ', while the console keeps the
            // default single line.
            var result = Run(Nimitz, null, "/f", file);
            Assert.Equal("HostModelNumber: N9020B" + Environment.NewLine + "HostIdSerialNumber: MY12345678" + Environment.NewLine + "ComputerName: K-N9020B-45678" + Environment.NewLine, File.ReadAllText(file));
            Assert.Equal("N9020B, MY12345678, K-N9020B-45678" + Environment.NewLine, result.Out);

            // The missing folder makes the write fail; the error goes to stderr and the console
            // output is unchanged.
            var failed = Run(Nimitz, null, "/f", Path.Combine(_folder, "missing", "out.txt"));
            Assert.StartsWith("Error writing file: ", failed.Err);
            Assert.Equal(result.Out, failed.Out);
        }

        [Fact]
        public void DerivedFieldsComeFromTheModel()
        {
            // N9020A gives the A-model company, P as A, and A-N9020A-12345 from the last five
            // characters of US00012345.
            var result = Run("ModelNumber=N9020A\nSerialNumber=US00012345", null, "/cf", "C,P,N,IN");
            Assert.Equal("Agilent, A, A-N9020A-12345, MXA" + Environment.NewLine, result.Out);
        }

        [Fact]
        public void UnknownModelIsReportedAndOutputStillPrints()
        {
            // An unknown model leaves company and model name empty, keeps the short serial SG1
            // whole in the computer name, and reports the model on stderr.
            var result = Run(GenericPc, "ModelNumber=X1234A\nSerialNumber=SG1\nModelName=X1234A\nHostIdEnabled=true", "/cf", "IM,C,N,IN");
            Assert.Equal("X1234A, , K-X1234A-SG1, " + Environment.NewLine, result.Out);
            Assert.Contains("[Error] Unknown model number 'X1234A'", result.Err);
        }
    }
}
