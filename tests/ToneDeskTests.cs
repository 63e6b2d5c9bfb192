/*
 * Tests for ToneDesk cover browser lookup and program start: one test seeds per-user App Paths
 * registry keys, one points XDG_DATA_HOME at an empty folder, and one runs the built assembly
 * under mono with a copied chrome.exe stub, then checks its output and the page it writes.
 */
using System;
using System.Diagnostics;
using System.IO;
using Microsoft.Win32;
using Xunit;

public class ToneDeskTests
{
    const string AppPaths = @"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\";

    /// <summary>
    /// A GUID name under the temp path gives each call a directory no other test shares.
    /// </summary>
    static string NewFolder()
    {
        string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
        Directory.CreateDirectory(folder);
        return folder;
    }

    [Fact]
    public void EdgeWinsOverChromeAndItsQuotesAreTrimmed()
    {
        string edge = Path.Combine(NewFolder(), "msedge.exe"), chrome = Path.Combine(NewFolder(), "chrome.exe");
        File.WriteAllText(edge, "");
        File.WriteAllText(chrome, "");
        try
        {
            // Edge's default value is wrapped in quotes and the expected result is the bare path,
            // so FindBrowser must both prefer Edge and trim them.
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(AppPaths + "msedge.exe"))
                key.SetValue(null, "\"" + edge + "\"");
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(AppPaths + "chrome.exe"))
                key.SetValue(null, chrome);
            Assert.Equal(edge, ToneDesk.FindBrowser());
        }
        finally
        {
            // Passing false keeps cleanup from throwing when a key was never created.
            Registry.CurrentUser.DeleteSubKeyTree(AppPaths + "msedge.exe", false);
            Registry.CurrentUser.DeleteSubKeyTree(AppPaths + "chrome.exe", false);
        }
    }

    [Fact]
    public void NoBrowserGivesNull()
    {
        Environment.SetEnvironmentVariable("XDG_DATA_HOME", NewFolder());
        Assert.Null(ToneDesk.FindBrowser());
    }

    [Fact]
    public void StartOpensThePreparedPageInTheBrowser()
    {
        string data = NewFolder(), application = Path.Combine(data, "Google", "Chrome", "Application");
        Directory.CreateDirectory(application);
        File.Copy(Path.Combine("..", "..", "..", "..", "stubs", "chrome.exe"), Path.Combine(application, "chrome.exe"));
        ProcessStartInfo start = new ProcessStartInfo("mono", "\"" + typeof(ToneDesk).Assembly.Location + "\"");
        start.UseShellExecute = false;
        start.RedirectStandardOutput = true;
        // The child gets this data folder, which holds the stub under Google/Chrome/Application
        // and is where the page is expected.
        start.EnvironmentVariables["XDG_DATA_HOME"] = data;
        start.EnvironmentVariables["MONO_IOMAP"] = "all";
        string page = Path.Combine(data, "GP-200 Tone Desk", "GP-200 Tone Desk.html");
        using (Process program = Process.Start(start))
            Assert.Contains(new Uri(page).AbsoluteUri, program.StandardOutput.ReadToEnd());
        Assert.Contains("<h1>GP-200 Tone Desk</h1>", File.ReadAllText(page));
    }
}
