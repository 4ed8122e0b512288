using System;
using System.Collections.Generic;
using System.IO;

using DorsaTro.Attributes;
using DorsaTro.CommonGui;
using DorsaTro.Common.Persistence;
using DorsaTro.Common.Utils;
using DorsaTro.DesignEngine.NodeNetwork;
using DorsaTro.DesignEngine.NodeNetwork.Core;
using DorsaTro.DesignEngine.LayoutManager;
using DorsaTro.DesignEngine.LayoutManager.Nodes;
using DorsaTro.DesignEngine.ScadaComms;
using DorsaTro.DesignEngine.ScadaComms.FileTransfer;
using DorsaTro.FileHeaders;

[DesignNode (ShapeType.NONE)]
internal sealed class SubNetworkExpansion : SubNetworkFileTransfer<SubNetworkExpansion> 
	{
	/// <summary>
	/// Default header version; stored and edited as a 16-bit value.
	/// </summary>
	private ushort m_configVersion = 0x5000;

	private SubNetworkExpansion (Network owningNetwork, string backColour) : base (owningNetwork, backColour)
		{
		}

	protected override FileReader.FileType DownloadFileType
		{
		get { return FileReader.FileType.EXPANSION_MODULE_CONFIG; }
		}

	protected override FileWriter.FileType UploadFileType
		{
		get { return FileWriter.FileType.EXPANSION_MODULE_CONFIG; }
		}

	protected override string FailureError
		{
		get { return Network_LayoutManager_Resources.ExpansionConfigurationTransferError; }
		}

	protected override string TransferDescription
		{
		get { return Network_LayoutManager_Resources.TransferringExpansionModuleConfiguration; }
		}

	[NodeFactory ("ExpansionSubNetwork")]
	public static Node Construct (Network owningNetwork, string backColour, AttributeList list)
		{
		return Node<SubNetworkExpansion>.FactoryConstruct (new SubNetworkExpansion (owningNetwork, backColour), list);
		}

	protected override IList<AttributeBase> FetchEditableAttributes ()
		{
		IList<AttributeBase> list = base.FetchEditableAttributes ();
		// add any additional attributes we need to be able to edit
		list.Add (new IntAttribute ("Expansion Version", PersistanceV1.ATTRIBUTE_VERSION, m_configVersion, 0, 0xffff, true));
		return list;
		}
	protected override void SetAttributes (AttributeList list)
		{
		base.SetAttributes (list);
		// The stored int is truncated to 16 bits; the editor limits input to 0 to 0xffff.
		m_configVersion = (ushort) list.GetAttributeValueDefault (PersistanceV1.ATTRIBUTE_VERSION, (int) m_configVersion);
		}
	/// <summary>
	/// Check that an upload file is valid and won't generate an error
	/// </summary>
	/// <param name="mvi"></param>
	/// <param name="stream"></param>
	/// <returns>an error message or null</returns>
	protected override string ValidateUpload (ModuleVersionInfo mvi, Stream stream)
		{
		string result = base.ValidateUpload (mvi, stream);
		// The expansion header is only checked if the base checks found no error.
		if (string.IsNullOrEmpty (result))
			result = ValidateExpansionModuleFile (stream, mvi);
			return result;
		}

	/// <summary>
	/// Check whether a configuration file read from the local file system is valid to download
	/// </summary>
	/// <param name="mvi"></param>
	/// <param name="stream"></param>
	/// <returns>error message or empty</returns>
	protected override string ValidateDownload (ModuleVersionInfo mvi, Stream stream)
		{
		return base.ValidateDownload (mvi, stream);
		}
	private string ValidateExpansionModuleFile (Stream stream, ModuleVersionInfo mvi)
		{
		string message = string.Empty;
		try
			{
			// The stream is rewound because earlier validation may have moved it.
			stream.Position = 0;
			GenericFileHeader header = new GenericFileHeader (
										 new BinaryReader (stream),
										 m_configVersion);
			ushort headerVersion = ModuleVersion.Combine (header.MajorVersion, header.MinorVersion);
			ushort actualVersion = mvi [VersionType.EXPANSION_MODULES];
			// The combined major and minor header version must equal the module's expansion
			// version exactly.
			if (headerVersion != actualVersion)
				message = Network_LayoutManager_Resources.TheExpansionConfigurationIsTheWrongVersion;
			}
		catch
			{
			message = Network_LayoutManager_Resources.TheExpansionConfigurationIsInvalid;
			}
		return message;
		}
	public override string SaveToBrareLiaStream (BinaryWriter bw, Dictionary<VersionType, ushort> newVersions)
		{
		// The start position is saved so the header just written by the base class can be read
		// back.
		long startPos = bw.BaseStream.Position;
		string result = base.SaveToBrareLiaStream (bw, newVersions);

		bw.BaseStream.Position = startPos;
		// overwrite the version in the header from the subnetwork
		GenericFileHeader header = new GenericFileHeader (new BinaryReader (bw.BaseStream), m_configVersion);
		ushort version = ModuleVersion.Combine (header.MajorVersion, header.MinorVersion);
		// The caller's version map takes the version from the written header, not from the module.
		newVersions [VersionType.EXPANSION_MODULES] = version;

		// go to the end of the stream - we're done here
		bw.Seek (0, SeekOrigin.End);

		return result;
		}
	}
