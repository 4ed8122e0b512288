/*
 * Holds a display name paired with an unsigned value, so anything rendering the object as text
 * shows only the name.
 */
namespace DorsaTro.FirmwareUpdate_DevClass_1
 {
  public class ComboItem
   {  string m_sName;
      uint   m_nValue;

    public string Name
     { get { return m_sName; }
       set { m_sName = value; }
     }

    public uint  Value
     { get { return m_nValue; }
       set { m_nValue = value; }
     }

    public ComboItem(string i_sName, uint i_nValue)
     { Name  = i_sName;
       Value = i_nValue;
     }

    /// <summary>
    /// Returns Name unchanged, which is null if the constructor received null.
    /// </summary>
    public override string ToString()
     { return Name;  }
   }

 }
