using System;

namespace DorsaTro.DesignEngine.ScadaComms
{
    /// <summary>
    /// Raised by PasswordChecker when the module wants a PIN; the handler answers with
    /// PasswordChecker.SendPassword.
    /// </summary>
    public class PasswordCheckerEventArgs : EventArgs
    {
    }
}
