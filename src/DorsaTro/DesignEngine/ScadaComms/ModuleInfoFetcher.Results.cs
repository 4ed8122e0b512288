using System.Collections.Generic;

namespace DorsaTro.DesignEngine.ScadaComms
{
  public partial class ModuleInfoFetcher
  {
    private partial class VersionReadSpec
    {
      public readonly VersionReadMode Mode;
    }

    /// <summary>
    /// A request is optional when every version read from its block is optional, so a module
    /// that lacks those registers still gives a valid set.
    /// </summary>
    private bool IsOptionalRequest(GenCommReadRequest request)
    {
      bool covered = false;
      foreach (VersionReadSpec spec in this.versionReadSpecs)
      {
        if (spec.Address == request.StartAddress)
        {
          covered = true;
          if (spec.Mode != VersionReadMode.Optional)
            return false;
        }
      }
      return covered;
    }

    /// <summary>
    /// Turns the blocks read into the version set, then reads the alternative language slots
    /// when asked for and present, and reports the result.
    /// </summary>
    private void ProcessResults()
    {
      if (this.doingAlternativeLanguages)
      {
        foreach (KeyValuePair<ushort, IList<ushort>> block in this.state)
        {
          if (block.Key >= 0xC400 && block.Key < 0xC406)
            this.info.LanguageFileDescriptions[block.Key - 0xC400] = this.RegistersToString(block.Value).TrimEnd('\0');
        }
        this.Finish(!this.invalidResult);
        return;
      }

      this.invalidResult = false;
      foreach (VersionReadSpec spec in this.versionReadSpecs)
      {
        IList<ushort> block;
        if (this.state.TryGetValue(spec.Address, out block) && spec.Count < block.Count)
        {
          this.info.AddVersion(spec.Type, block[spec.Count]);
        }
        else if (spec.Mode == VersionReadMode.Optional)
        {
          this.info.AddVersion(spec.Type, ModuleVersionInfo.NotValid);
        }
        else
        {
          this.invalidResult = true;
        }
      }

      if (!this.ReadEngineTypeFlags())
        this.invalidResult = true;

      if (this.doAlternativeLanguages && !this.invalidResult && this.info.GetAlternativeLanguageSlotCount() > 0)
      {
        this.FetchAlternativeLanguages();
        return;
      }
      this.Finish(!this.invalidResult);
    }

    private void Finish(bool valid)
    {
      this.info.Seal(valid);
      State finalState = valid ? State.Completed : State.CompletedInvalid;
      this.currentState = finalState;
      this.NotifyCompleted(finalState);
    }
  }
}
