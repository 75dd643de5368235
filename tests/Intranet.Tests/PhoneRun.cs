using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace Intranet.Tests
{
    /// <summary>Starts the app on the stand-in phone as the README's start command does, each start a new process.</summary>
    class PhoneRun
    {
        public const string Login = "type tbCorreo ana@example.com\ntype tbPass s3cret\ntap gridLogin\n";

        /// <summary>The login page's address for ana@example.com and s3cret.</summary>
        public const string LoginUrl = Entornos.URL_LOGIN + "&login=YW5hQGV4YW1wbGUuY29tIWxvZ2luIXMzY3JldA%3D%3D";

        public readonly string DataFolder = Directory.CreateTempSubdirectory("phone").FullName;

        public string Token => File.ReadAllText(Path.Combine(DataFolder, "push-token"));

        /// <summary>Types the commands, one a line, and gives all that the phone printed.</summary>
        public string Start(string commands, string option = null)
        {
            var start = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true };
            start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Phone.dll"));
            start.ArgumentList.Add("--data");
            start.ArgumentList.Add(DataFolder);
            if (option != null)
                start.ArgumentList.Add(option);
            using var phone = Process.Start(start);
            phone.StandardInput.Write(commands);
            phone.StandardInput.Close();
            string output = phone.StandardOutput.ReadToEnd();
            phone.WaitForExit();
            Assert.Equal(0, phone.ExitCode);
            return output;
        }

        /// <summary>The screen that the phone printed last.</summary>
        public static string LastScreen(string output) => output.Substring(output.LastIndexOf("== "));
    }
}
