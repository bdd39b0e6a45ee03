/*
 * Runs SafeUpdate.exe as its own process against a ServerHost that serves a temporary folder
 * holding a version 2.0 of sub/a.dll. Step 1 with the current version "2.0" writes no pack. Step 1
 * with "1.0" writes temp/ixbevo.update.pack, which SafeUpdator's private IsValid accepts, and
 * leaves the installed file untouched. Step 2 installs the new file, removes the pack and starts
 * the program. The program is a shell script that creates a "started" file, so its start can be
 * seen.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using System.Threading;
using WelreZa.Stubs.Servers;
using WelreZa.UI;
using Xunit;

namespace WelreZa.Tests.Updator
{
    /// <summary>
    /// SafeUpdate.exe started as SafeUpdator starts it, for a "program" (a script recording its start) in a folder
    /// of the test, against the servers of stubs/servers.
    /// </summary>
    public class SafeUpdateTests
    {
        [Fact]
        public void StepOnePacksTheNewerVersionStepTwoInstallsItAndStartsTheProgramAgain()
        {
            string server = NewFolder(), root = NewFolder(), program = Path.Combine(root, "app.sh"), pack = Path.Combine(root, "temp", "ixbevo.update.pack");
            // The server path update/app/2.0/sub/a.dll mirrors the installed sub/a.dll that step 2
            // must replace.
            File.WriteAllText(Write(server, "update/app/2.0/sub/a.dll"), "new");
            File.WriteAllText(Write(root, "sub/a.dll"), "old");
            File.WriteAllText(program, "#!/bin/sh\necho started > " + Path.Combine(root, "started") + "\n");
            // The script needs the execute bit, or Process.Start cannot run it at step 2.
            Process.Start("chmod", "+x " + program).WaitForExit();
            var host = new ServerHost(server);
            try
            {
                SafeUpdate(1, "2.0", program);
                Assert.False(File.Exists(pack));
                SafeUpdate(1, "1.0", program);
                // IsValid is private and static, so it is reached by reflection.
                var isValid = typeof(SafeUpdator).GetMethod("IsValid", BindingFlags.NonPublic | BindingFlags.Static);
                Assert.True((bool)isValid.Invoke(null, new object[] { pack, WelreZa.Updator.New.UpdatePack.PackSign }));
                // a file of another type with the pack's sign is no update pack
                string other = Path.Combine(root, "other.pack");
                // A serializable object with a matching Sign property: IsValid has to reject it by
                // its type, not by its sign alone.
                using (var stream = File.Create(other))
                    new BinaryFormatter().Serialize(stream, new OtherPack { Sign = WelreZa.Updator.New.UpdatePack.PackSign });
                Assert.False((bool)isValid.Invoke(null, new object[] { other, WelreZa.Updator.New.UpdatePack.PackSign }));
                Assert.Equal("old", File.ReadAllText(Path.Combine(root, "sub/a.dll")));

                SafeUpdate(2, "1.0", program);
                Assert.Equal("new", File.ReadAllText(Path.Combine(root, "sub/a.dll")));
                Assert.False(File.Exists(pack));
                // The program starts on its own, so the test polls for up to 10 seconds.
                for (int i = 0; i < 100 && !File.Exists(Path.Combine(root, "started")); i++) Thread.Sleep(100);
                Assert.True(File.Exists(Path.Combine(root, "started")));
            }
            finally
            {
                // Stopped in finally, so that a failed assertion still releases the server.
                host.Stop();
            }
        }

        [Serializable]
        public class OtherPack
        {
            public string Sign { get; set; }
        }

        static void SafeUpdate(int step, string version, string program)
        {
            Func<string, string> encode = text => Convert.ToBase64String(Encoding.UTF8.GetBytes(text));
            // The arguments are the step and then three UTF-8 Base64 texts: the current version,
            // "4.0", and the program path.
            var process = Process.Start(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SafeUpdate.exe"), step + " " + encode(version) + " " + encode("4.0") + " " + encode(program));
            Assert.True(process.WaitForExit(30000));
        }

        /// <summary>
        /// Creates only the parent folders and returns the path; the caller writes the file.
        /// </summary>
        static string Write(string folder, string file)
        {
            string path = Path.Combine(folder, file);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            return path;
        }

        static string NewFolder()
        {
            return Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"))).FullName;
        }
    }
}
