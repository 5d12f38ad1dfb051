using System;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;


namespace update.g_toolbox
{
    class Program
    {
        static void Main(string[] args)
        {
            string url = "https://downloads.example/toolbox/update.toolbox.g.zip";
            // The archive is saved inside the extract folder, so it is downloaded only after that
            // folder has been wiped and recreated.
            string outputZipFile = @"C:\Quarolix\update.toolbox\Files\update.toolbox.g.zip";
            string extractPath = @"C:\Quarolix\update.toolbox\Files"; // Where it will be extracted
            string toolboxPath = @"C:\Quarolix\update.toolbox\Files\Project Toolbox G+.exe";
            string toolboxName = "Project Toolbox G+";


            
            // Kill all instances
            foreach (Process process in Process.GetProcessesByName(toolboxName))
            {
                process.Kill();  // Terminate
                process.WaitForExit();  // Wait for closing 
            }

            if (Directory.Exists(extractPath))
            {
                // Files of a running instance cannot be deleted, so this waits until no process
                // with that name is left.
                while (Process.GetProcessesByName(toolboxName).Length > 0)
                {
                    System.Threading.Thread.Sleep(1000); // Check again after 1 second
                }
                Directory.Delete(extractPath, true); // true = delete subfolders and files
            }
            // Create dir
            Directory.CreateDirectory(extractPath);


            // Use the bundled wget to download the update
            Process wget = new Process();
            // This relative path resolves against the starting working directory, because the
            // current directory is switched to the extract folder only later.
            wget.StartInfo.FileName = @"wget\wget.exe";  // Path to wget.exe - it will download the zip
            wget.StartInfo.Arguments = $"-O \"{outputZipFile}\" \"{url}\""; // Wget command
            wget.StartInfo.UseShellExecute = false;
            wget.StartInfo.RedirectStandardOutput = true;
            wget.StartInfo.CreateNoWindow = true;

            // Start process
            wget.Start();

            // Show report
            while (!wget.StandardOutput.EndOfStream)
            {
                Console.WriteLine(wget.StandardOutput.ReadLine());
            }

            // Runs only after stdout has been read to the end, so a full redirected pipe cannot
            // leave wget blocked while this process waits for it to exit.
            wget.WaitForExit();
            if (wget.ExitCode != 0)
            {
                Console.WriteLine($"Download failed, wget exit code {wget.ExitCode}");
                Environment.Exit(wget.ExitCode); // Nothing to extract
            }

            // Extract the archive
            ZipFile.ExtractToDirectory(outputZipFile, extractPath);
            // Delete update archive
            if (File.Exists(outputZipFile))
            {
                File.Delete(outputZipFile);
            }

            // Run the updated toolbox
            Environment.CurrentDirectory = extractPath;
            // The executable must come from the archive, because the folder holds only extracted
            // files at this point.
            Process.Start(toolboxPath);
            Environment.Exit(0);
        }
    }
}
