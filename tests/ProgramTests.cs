/*
 * Runs the program's entry point as a command would, then reads the single line it writes to
 * MidasWeb_acc.txt. Mode "0" writes a salt|iterations|hash line, and mode "1" checks a password
 * against such a line and writes SI or NO. The constructor moves each test into a fresh temporary
 * folder, and Dispose restores the old folder and deletes the temporary one.
 */
using System;
using System.IO;
using Xunit;

namespace MidasWeb.Tests
{
    // One class only: each test runs Main in its own temporary working directory
    public class ProgramTests : IDisposable
    {
        private const string Stored = "+RQt4LFFZjUmCPbJqWA6qVTvpjiMCQU+|1000|atAcgo5a6G8MhsjePpwD4KxLhnY41lRT";
        private const string Unicode = "AAECAwQFBgcICQoLDA0ODxAREhMUFRYX|{0}|W9aFFd5li0+GFr7v5eD+4PQKbOJ5CIAi";

        private readonly string previous = Environment.CurrentDirectory;
        /// <summary>
        /// The folder is created when each test instance is built, so no test sees files from
        /// another.
        /// </summary>
        private readonly string folder = Directory.CreateTempSubdirectory().FullName;

        public ProgramTests()
        {
            Environment.CurrentDirectory = folder;
        }

        public void Dispose()
        {
            Environment.CurrentDirectory = previous;
            Directory.Delete(folder, true);
        }

        // Runs the program as a user's command does
        private static void Start(params string[] args)
        {
            // The args array is wrapped in an object array so it reaches Main as its single
            // parameter.
            typeof(Password).Assembly.EntryPoint.Invoke(null, new object[] { args });
        }

        // Returns the one line of the answer file that the run writes
        private static string Run(params string[] args)
        {
            Start(args);
            // Assert.Single also fails if a run appends rather than replaces, because tests call
            // Run more than once.
            return Assert.Single(File.ReadAllLines("MidasWeb_acc.txt"));
        }

        [Fact]
        public void GenerateWritesSaltIterationsHashThatVerifies()
        {
            var line = Run("0", "acc", "pw");
            // 32 base64 characters without padding encode 24 bytes, for both the salt and the
            // hash.
            Assert.Matches(@"^[A-Za-z0-9+/]{32}\|1300000\|[A-Za-z0-9+/]{32}$", line);
            Assert.Equal("SI", Run("1", "acc", "pw", line));
            // A second run with the same input gives a different line, so the salt changes on each
            // run.
            Assert.NotEqual(line, Run("0", "acc", "pw"));
        }

        [Theory]
        [InlineData("s3cret", Stored, "SI")]
        [InlineData("wrong", Stored, "NO")]
        [InlineData("s3cret", null, "NO")]
        [InlineData("s3cret", "+RQt4LFFZjUmCPbJqWA6qVTvpjiMCQ", "NO")]
        public void VerifyAnswersSiOnlyForTheRightPassword(string password, string stored, string expected)
        {
            // A null stored value leaves the fourth argument off, and that run must answer NO.
            Assert.Equal(expected, stored == null ? Run("1", "acc", password) : Run("1", "acc", password, stored));
        }

        [Fact]
        public void VerifyUsesUtf8AndTheStoredIterations()
        {
            // The stored line is valid only with 5 iterations, so 6 must fail.
            Assert.Equal("SI", Run("1", "acc", "pässwörd", string.Format(Unicode, 5)));
            Assert.Equal("NO", Run("1", "acc", "pässwörd", string.Format(Unicode, 6)));
        }

        [Fact]
        public void NothingIsWrittenWithoutAccountPasswordOrThreeArguments()
        {
            Start("0", "", "pw");
            Start("0", "acc", "");
            Start("0", "acc");
            // None of these runs may create any file.
            Assert.Empty(Directory.GetFiles(folder));
        }
    }
}
