using System;
using System.Runtime.InteropServices;

namespace DorsaTro.Common.Utils
{
    public partial class SoundPlayerEx
    {
        [DllImport("winmm.dll", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern bool PlaySound(string pszSound, UIntPtr hmod, uint fdwSound);
    }
}
