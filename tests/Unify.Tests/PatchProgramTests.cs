using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Xunit;

namespace UnifyTests
{
    public class PatchProgramTests
    {
        [Fact]
        public void UpgradeCopiesThePatchSkipsSettingsAndHandsLockedFilesToTheCopier()
        {
            string temp = ChildProcess.NewFolder("upgrade");
            string patch = Path.Combine(temp, "UnifyExtensionPatch", "UnifyExtensionPatch");
            string install = Path.Combine(temp, "install");
            Directory.CreateDirectory(Path.Combine(patch, "Images"));
            Directory.CreateDirectory(install);
            File.WriteAllText(Path.Combine(patch, "UnifyDTO.dll"), "new");
            File.WriteAllText(Path.Combine(patch, "Images", "logo.txt"), "new image");
            File.WriteAllText(Path.Combine(patch, "apiconfig.xml"), "patched settings");
            File.WriteAllText(Path.Combine(patch, "locked.dll"), "new locked");
            File.WriteAllText(Path.Combine(patch, "Images", "locked.png"), "new locked image");
            ChildProcess.WriteScript(Path.Combine(patch, "UnifyFileCopier.exe"), "echo \"$@\" > \"" + Path.Combine(temp, "copier-args.txt") + "\"");
            File.WriteAllText(Path.Combine(install, "UnifyExtension.exe"), "");
            File.WriteAllText(Path.Combine(install, "apiconfig.xml"), "user settings");
            string locked = Path.Combine(install, "locked.dll");
            File.WriteAllText(locked, "old locked");
            Directory.CreateDirectory(Path.Combine(install, "Images"));
            string lockedImage = Path.Combine(install, "Images", "locked.png");
            File.WriteAllText(lockedImage, "old locked image");
            Process.Start("chattr", "+i \"" + locked + "\" \"" + lockedImage + "\"").WaitForExit();
            // The main program's word that it has ended, which the upgrade waits for.
            File.WriteAllText(Path.Combine(temp, Path.GetFileName(UnifyAutoUpdateLib.AutoUpdater.TempMainnotificationMessagePath.Replace("\\", "/"))), "UDE_AutoUpdate_UnifyExtensionKilled");
            try
            {
                var upgrade = ChildProcess.Start("UnifyUpgrade.exe", "\"\\\"" + install + "\\\"\" demo demo@example.com id1", temp);
                Assert.True(upgrade.WaitForExit(60000), "UnifyUpgrade did not end");
                Assert.Equal(0, upgrade.ExitCode);
                Assert.Equal("new", File.ReadAllText(Path.Combine(install, "UnifyDTO.dll")));
                Assert.Equal("new image", File.ReadAllText(Path.Combine(install, "Images", "logo.txt")));
                Assert.Equal("user settings", File.ReadAllText(Path.Combine(install, "apiconfig.xml")));
                Assert.Equal("old locked", File.ReadAllText(locked));
                Assert.False(File.Exists(Path.Combine(install, "UnifyFileCopier.exe")));
                for (int i = 0; i < 50 && !File.Exists(Path.Combine(temp, "copier-args.txt")); i++) Thread.Sleep(100);
                // A locked file in a subfolder is named by its path inside the patch.
                Assert.Equal(install + ",locked.dll,Images/locked.png", File.ReadAllText(Path.Combine(temp, "copier-args.txt")).Trim());
            }
            finally
            {
                Process.Start("chattr", "-i \"" + locked + "\" \"" + lockedImage + "\"").WaitForExit();
            }
        }

        [Fact]
        public void FileCopierCopiesTheGivenFilesAndStartsTheProgramAgain()
        {
            string temp = ChildProcess.NewFolder("copier");
            string patch = Path.Combine(temp, "UnifyExtensionPatch", "UnifyExtensionPatch");
            string install = Path.Combine(temp, "install");
            Directory.CreateDirectory(patch);
            Directory.CreateDirectory(install);
            File.WriteAllText(Path.Combine(patch, "a.dll"), "new a");
            File.WriteAllText(Path.Combine(patch, "b.dll"), "new b");
            File.WriteAllText(Path.Combine(install, "b.dll"), "old b");
            File.WriteAllText(Path.Combine(temp, "UnifyExtensionPatch", "UnifyUpgrade.exe"), "new upgrade");
            string started = Path.Combine(temp, "started.txt");
            ChildProcess.WriteScript(Path.Combine(install, "UnifyExtension.exe"), "echo started >> \"" + started + "\"");

            var copier = ChildProcess.Start("UnifyFileCopier.exe", "\"\\\"" + install + "\\\"\" a.dll", temp);
            // Under Mono the started program is named "mono", so the copier's check by process
            // name never finds it and it ends on a message box: the test stops it there.
            for (int i = 0; i < 100 && !File.Exists(started); i++) Thread.Sleep(100);
            if (!copier.HasExited) copier.Kill();
            Assert.True(File.Exists(started), "UnifyExtension.exe was not started");
            Assert.Equal("new a", File.ReadAllText(Path.Combine(install, "a.dll")));
            Assert.Equal("old b", File.ReadAllText(Path.Combine(install, "b.dll")));
            Assert.Equal("new upgrade", File.ReadAllText(Path.Combine(install, "UnifyUpgrade.exe")));
        }
    }
}
