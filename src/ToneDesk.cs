/*
 * Opens an HTML page embedded in the program in Microsoft Edge or Google Chrome. Main looks for a
 * browser, copies the embedded page into a "GP-200 Tone Desk" folder under local application data,
 * and starts the browser with the page's file URI. Any exception along this path, including a
 * missing browser, is shown in an error message box. FindBrowser tries Edge before Chrome; for
 * each, it checks the per-user then machine App Paths registry entries, then the usual install
 * folders.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Win32;

public static class ToneDesk
{
    [STAThread]
    public static void Main()
    {
        try
        {
            string browser = FindBrowser();
            if (browser == null)
            {
                throw new InvalidOperationException("Install Microsoft Edge or Google Chrome, then open Tone Desk again.");
            }
            string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "GP-200 Tone Desk");
            string page = PreparePage(folder);
            // The quotes keep the file URI as a single browser argument.
            ProcessStartInfo start = new ProcessStartInfo(browser, "\"" + new Uri(page).AbsoluteUri + "\"");
            start.UseShellExecute = false;
            Process.Start(start);
        }
        catch (Exception error)
        {
            MessageBox.Show(error.Message, "GP-200 Tone Desk", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }

    public static string PreparePage(string folder)
    {
        Directory.CreateDirectory(folder);
        string page = Path.Combine(folder, "GP-200 Tone Desk.html");
        // File.Create overwrites any earlier copy, so each launch writes the current embedded
        // page.
        using (Stream source = Assembly.GetExecutingAssembly().GetManifestResourceStream("ToneDesk.html"))
        using (FileStream target = File.Create(page))
        {
            source.CopyTo(target);
        }
        return page;
    }

    public static string FindBrowser()
    {
        foreach (string exe in new string[] { "msedge.exe", "chrome.exe" })
        {
            foreach (RegistryKey hive in new RegistryKey[] { Registry.CurrentUser, Registry.LocalMachine })
            {
                using (RegistryKey app = hive.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\" + exe))
                {
                    // The key's default value holds the executable path, which may be wrapped in
                    // quotes, so it is trimmed before the existence check.
                    string path = app == null ? null : app.GetValue(null) as string;
                    if (path != null && File.Exists(path.Trim('"')))
                        return path.Trim('"');
                }
            }
            // This runs only when neither registry hive gives an existing file for this browser.
            string suffix = exe == "msedge.exe" ? @"Microsoft\Edge\Application\msedge.exe" : @"Google\Chrome\Application\chrome.exe";
            foreach (Environment.SpecialFolder folder in new Environment.SpecialFolder[] {
                Environment.SpecialFolder.ProgramFiles,
                Environment.SpecialFolder.ProgramFilesX86,
                Environment.SpecialFolder.LocalApplicationData
            })
            {
                string path = Path.Combine(Environment.GetFolderPath(folder), suffix);
                if (File.Exists(path))
                    return path;
            }
        }
        // Null means neither browser was found, and Main reports it as an error.
        return null;
    }
}
