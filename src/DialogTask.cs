/*
 * Shows an informational message box and tells the caller whether it may go on. Configure must run
 * before Run, because Run reads the caption, text and flag that Configure stores.
 */
using System;
using System.Collections.Generic;
using System.Text;
using DorsaTro.CommonGui.Dialogs;
using System.Windows.Forms;
using DorsaTro.Internationalization.Resources;

class DialogTask : IConfigurableTask
{
    bool mOkToContinue = true;
    string mMessageCaption;
    string mMessageText;

    public void Configure(Dictionary<string, string> pParameters)
    {
        // Both parameter values are keys into the resource set, and a missing key makes the
        // indexer throw.
        mMessageCaption = PELRETOResources.Resources("Firmware Update").GetString(pParameters["message_caption"]);
        mMessageText = PELRETOResources.Resources("Firmware Update").GetString(pParameters["message_text"]);
        if (pParameters.ContainsKey("ok_to_continue"))
        {
            // Without this key the flag stays true.
            mOkToContinue = Boolean.Parse(pParameters["ok_to_continue"]);
        }
    }

   public bool Run()
   {
        ConfirmDialogue.Show(mMessageText, mMessageCaption, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
        return mOkToContinue;
   }
}
