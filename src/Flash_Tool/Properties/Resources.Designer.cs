namespace Flash_Tool.Properties
{


    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class Resources
    {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources()
        {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if ((resourceMan == null))
                {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Flash_Tool.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }

        internal static byte[] BinaryData
        {
            get
            {
                object obj = ResourceManager.GetObject("PELRETO", resourceCulture);
                return ((byte[])(obj));
            }
        }

        internal static string Communications_UnhandledGencommRead
        {
            get
            {
                return ResourceManager.GetString("Communications_UnhandledGencommRead", resourceCulture);
            }
        }

        internal static string Communications_UnhandledGencommWrite
        {
            get
            {
                return ResourceManager.GetString("Communications_UnhandledGencommWrite", resourceCulture);
            }
        }

        internal static string MainForm_CommsManagerDeviceListChange_An_exception_occured_while_discovering_USB_Module_device__
        {
            get
            {
                return ResourceManager.GetString("MainForm_CommsManagerDeviceListChange_An_exception_occured_while_discover" +
                        "ing_USB_Module_device__", resourceCulture);
            }
        }

        internal static string MainForm_CommsManagerDeviceListChange_Exception_while_discovering_USB_Module_device
        {
            get
            {
                return ResourceManager.GetString("MainForm_CommsManagerDeviceListChange_Exception_while_discovering_USB_Modu" +
                        "le_device", resourceCulture);
            }
        }

        internal static string MainForm_CommsManagerDeviceListChange_Module_disconnected_while_transferring
        {
            get
            {
                return ResourceManager.GetString("MainForm_CommsManagerDeviceListChange_Module_disconnected_while_transferri" +
                        "ng", resourceCulture);
            }
        }

        internal static string MainForm_CommsManagerDeviceListChange_Module_disconnected_while_transferring__Module_might_be_in_an_unstable_state__Please_write_a_new_configuration_to_the_module
        {
            get
            {
                return ResourceManager.GetString("MainForm_CommsManagerDeviceListChange_Module_disconnected_while_transferri" +
                        "ng__Module_might_be_in_an_unstable_state__Please_write_a_new_configuration_to_" +
                        "the_module", resourceCulture);
            }
        }

        internal static string MainForm_CommsManagerDeviceListChange_USB_Module_Not_Connected
        {
            get
            {
                return ResourceManager.GetString("MainForm_CommsManagerDeviceListChange_USB_Module_Not_Connected", resourceCulture);
            }
        }

        internal static string MainForm_DoLoadFromFile__Exception_during_loading
        {
            get
            {
                return ResourceManager.GetString("MainForm_DoLoadFromFile__Exception_during_loading", resourceCulture);
            }
        }

        internal static string MainForm_DoLoadFromFile_Exception_during_loading_operation__
        {
            get
            {
                return ResourceManager.GetString("MainForm_DoLoadFromFile_Exception_during_loading_operation__", resourceCulture);
            }
        }

        internal static string MainForm_DoLoadFromFile_Loaded_configuration_corrupted_or_not_compatible
        {
            get
            {
                return ResourceManager.GetString("MainForm_DoLoadFromFile_Loaded_configuration_corrupted_or_not_compatible", resourceCulture);
            }
        }

        internal static string MainForm_DoLoadFromFile_Loaded_configuration_is_corrupted_or_is_from_a_module_not_supported_by_this_tool_
        {
            get
            {
                return ResourceManager.GetString("MainForm_DoLoadFromFile_Loaded_configuration_is_corrupted_or_is_from_a_mod" +
                        "ule_not_supported_by_this_tool_", resourceCulture);
            }
        }

        internal static string MainForm_DoReadFile__Restart_the_application_and_reconnect_the_module
        {
            get
            {
                return ResourceManager.GetString("MainForm_DoReadFile__Restart_the_application_and_reconnect_the_module", resourceCulture);
            }
        }

        internal static string MainForm_DoReadFile_An_exception_occured_before_reading_the_module__
        {
            get
            {
                return ResourceManager.GetString("MainForm_DoReadFile_An_exception_occured_before_reading_the_module__", resourceCulture);
            }
        }

        internal static string MainForm_DoReadFile_Exception_before_reading_operation
        {
            get
            {
                return ResourceManager.GetString("MainForm_DoReadFile_Exception_before_reading_operation", resourceCulture);
            }
        }

        internal static string MainForm_DoReadFile_Module_information_didn_t_load_correctly__Please_connect_and_reconnect_the_module
        {
            get
            {
                return ResourceManager.GetString("MainForm_DoReadFile_Module_information_didn_t_load_correctly__Please_conne" +
                        "ct_and_reconnect_the_module", resourceCulture);
            }
        }

        internal static string MainForm_DoReadFile_Module_information_error
        {
            get
            {
                return ResourceManager.GetString("MainForm_DoReadFile_Module_information_error", resourceCulture);
            }
        }

        internal static string MainForm_DoReadFile_Reading_Configuration___
        {
            get
            {
                return ResourceManager.GetString("MainForm_DoReadFile_Reading_Configuration___", resourceCulture);
            }
        }

        internal static string MainForm_DoSaveToFile__Exception_saving_loading
        {
            get
            {
                return ResourceManager.GetString("MainForm_DoSaveToFile__Exception_saving_loading", resourceCulture);
            }
        }

        internal static string MainForm_DoSaveToFile_Exception_during_saving_operation__
        {
            get
            {
                return ResourceManager.GetString("MainForm_DoSaveToFile_Exception_during_saving_operation__", resourceCulture);
            }
        }

        internal static string MainForm_DoWriteFile_An_exception_occured_before_writing_the_module__
        {
            get
            {
                return ResourceManager.GetString("MainForm_DoWriteFile_An_exception_occured_before_writing_the_module__", resourceCulture);
            }
        }

        internal static string MainForm_DoWriteFile_An_update_to_this_flash_tool_is_required_to_write_to_this_module
        {
            get
            {
                return ResourceManager.GetString("MainForm_DoWriteFile_An_update_to_this_flash_tool_is_required_to_write_to_" +
                        "this_module", resourceCulture);
            }
        }

        internal static string MainForm_DoWriteFile_Connected_module_type_or_version_does_not_match_with_the_loaded___read_configuration_
        {
            get
            {
                return ResourceManager.GetString("MainForm_DoWriteFile_Connected_module_type_or_version_does_not_match_with_" +
                        "the_loaded___read_configuration_", resourceCulture);
            }
        }

        internal static string MainForm_DoWriteFile_Exception_before_writing_operation
        {
            get
            {
                return ResourceManager.GetString("MainForm_DoWriteFile_Exception_before_writing_operation", resourceCulture);
            }
        }

        internal static string MainForm_DoWriteFile_Flash_Tool_requires_updating
        {
            get
            {
                return ResourceManager.GetString("MainForm_DoWriteFile_Flash_Tool_requires_updating", resourceCulture);
            }
        }

        internal static string MainForm_DoWriteFile_Loaded___read_configuration_is_corrupted__Please_reload_from_disk_or_reread_from_module_
        {
            get
            {
                return ResourceManager.GetString("MainForm_DoWriteFile_Loaded___read_configuration_is_corrupted__Please_relo" +
                        "ad_from_disk_or_reread_from_module_", resourceCulture);
            }
        }

        internal static string MainForm_DoWriteFile_Loaded___read_information_corrupted
        {
            get
            {
                return ResourceManager.GetString("MainForm_DoWriteFile_Loaded___read_information_corrupted", resourceCulture);
            }
        }

        internal static string MainForm_DoWriteFile_Loaded___read_information_mismatch_with_connected_module
        {
            get
            {
                return ResourceManager.GetString("MainForm_DoWriteFile_Loaded___read_information_mismatch_with_connected_mod" +
                        "ule", resourceCulture);
            }
        }

        internal static string MainForm_DoWriteFile_Writing_Configuration___
        {
            get
            {
                return ResourceManager.GetString("MainForm_DoWriteFile_Writing_Configuration___", resourceCulture);
            }
        }

        internal static string MainForm_IsMasterMemoryInfoValid__Module_might_be_in_an_unstable_state
        {
            get
            {
                return ResourceManager.GetString("MainForm_IsMasterMemoryInfoValid__Module_might_be_in_an_unstable_state", resourceCulture);
            }
        }

        internal static string MainForm_IsMasterMemoryInfoValid_An_exception_occured_during_validation__
        {
            get
            {
                return ResourceManager.GetString("MainForm_IsMasterMemoryInfoValid_An_exception_occured_during_validation__" +
                        "", resourceCulture);
            }
        }

        internal static string MainForm_IsMasterMemoryInfoValid_Exception_during_validation
        {
            get
            {
                return ResourceManager.GetString("MainForm_IsMasterMemoryInfoValid_Exception_during_validation", resourceCulture);
            }
        }

        internal static string MainForm_MainForm_FormClosing_Are_you_sure_you_want_to_close_the_application_while_transferring__Module_might_get_to_an_unstable_state_
        {
            get
            {
                return ResourceManager.GetString("MainForm_MainForm_FormClosing_Are_you_sure_you_want_to_close_the_applicati" +
                        "on_while_transferring__Module_might_get_to_an_unstable_state_", resourceCulture);
            }
        }

        internal static string MainForm_MainForm_FormClosing_Are_you_sure_you_want_to_close_the_application_without_saving_the_read_configuration_
        {
            get
            {
                return ResourceManager.GetString("MainForm_MainForm_FormClosing_Are_you_sure_you_want_to_close_the_applicati" +
                        "on_without_saving_the_read_configuration_", resourceCulture);
            }
        }

        internal static string MainForm_MainForm_FormClosing_Closing_while_transferring
        {
            get
            {
                return ResourceManager.GetString("MainForm_MainForm_FormClosing_Closing_while_transferring", resourceCulture);
            }
        }

        internal static string MainForm_MainForm_FormClosing_Save_before_closing
        {
            get
            {
                return ResourceManager.GetString("MainForm_MainForm_FormClosing_Save_before_closing", resourceCulture);
            }
        }

        internal static string MainForm_Read_An_exception_occured_during_reading_operation__
        {
            get
            {
                return ResourceManager.GetString("MainForm_Read_An_exception_occured_during_reading_operation__", resourceCulture);
            }
        }

        internal static string MainForm_Read_Exception_during_reading_operation
        {
            get
            {
                return ResourceManager.GetString("MainForm_Read_Exception_during_reading_operation", resourceCulture);
            }
        }

        internal static string MainForm_ReaderTransferCompleted_Reading_DisplayDefinition___
        {
            get
            {
                return ResourceManager.GetString("MainForm_ReaderTransferCompleted_Reading_DisplayDefinition___", resourceCulture);
            }
        }

        internal static string MainForm_ReaderTransferCompleted_Reading_Engine___
        {
            get
            {
                return ResourceManager.GetString("MainForm_ReaderTransferCompleted_Reading_Engine___", resourceCulture);
            }
        }

        internal static string MainForm_ReaderTransferCompleted_Reading_Expansion___
        {
            get
            {
                return ResourceManager.GetString("MainForm_ReaderTransferCompleted_Reading_Expansion___", resourceCulture);
            }
        }

        internal static string MainForm_ReaderTransferCompleted_Reading_Language___
        {
            get
            {
                return ResourceManager.GetString("MainForm_ReaderTransferCompleted_Reading_Language___", resourceCulture);
            }
        }

        internal static string MainForm_ReaderTransferCompleted_Timeout_during_reading_operation
        {
            get
            {
                return ResourceManager.GetString("MainForm_ReaderTransferCompleted_Timeout_during_reading_operation", resourceCulture);
            }
        }

        internal static string MainForm_ReaderTransferCompleted_Timeout_when_trying_to_read____Please_retry
        {
            get
            {
                return ResourceManager.GetString("MainForm_ReaderTransferCompleted_Timeout_when_trying_to_read____Please_ret" +
                        "ry", resourceCulture);
            }
        }

        internal static string MainForm_USBCommDeviceDeviceOpened_USB_Module_Connected
        {
            get
            {
                return ResourceManager.GetString("MainForm_USBCommDeviceDeviceOpened_USB_Module_Connected", resourceCulture);
            }
        }

        internal static string MainForm_USBDeviceCommsStartupFailed_USB_Communications_Failed_to_StartUp
        {
            get
            {
                return ResourceManager.GetString("MainForm_USBDeviceCommsStartupFailed_USB_Communications_Failed_to_StartUp", resourceCulture);
            }
        }

        internal static string MainForm_Write_An_exception_occured_during_writing_operation__
        {
            get
            {
                return ResourceManager.GetString("MainForm_Write_An_exception_occured_during_writing_operation__", resourceCulture);
            }
        }

        internal static string MainForm_Write_Exception_during_writing_operation
        {
            get
            {
                return ResourceManager.GetString("MainForm_Write_Exception_during_writing_operation", resourceCulture);
            }
        }

        internal static string MainForm_WriterTransferCompleted_Timeout_during_writing_operation
        {
            get
            {
                return ResourceManager.GetString("MainForm_WriterTransferCompleted_Timeout_during_writing_operation", resourceCulture);
            }
        }

        internal static string MainForm_WriterTransferCompleted_Timeout_when_trying_to_write____If_the_module_is_using_a_PIN_please_remove_it_and_retry
        {
            get
            {
                return ResourceManager.GetString("MainForm_WriterTransferCompleted_Timeout_when_trying_to_write____If_the_mo" +
                        "dule_is_using_a_PIN_please_remove_it_and_retry", resourceCulture);
            }
        }

        internal static string MainForm_WriterTransferCompleted_Writing_DisplayDefinition___
        {
            get
            {
                return ResourceManager.GetString("MainForm_WriterTransferCompleted_Writing_DisplayDefinition___", resourceCulture);
            }
        }

        internal static string MainForm_WriterTransferCompleted_Writing_Engine___
        {
            get
            {
                return ResourceManager.GetString("MainForm_WriterTransferCompleted_Writing_Engine___", resourceCulture);
            }
        }

        internal static string MainForm_WriterTransferCompleted_Writing_Expansion___
        {
            get
            {
                return ResourceManager.GetString("MainForm_WriterTransferCompleted_Writing_Expansion___", resourceCulture);
            }
        }

        internal static string MainForm_WriterTransferCompleted_Writing_Language___
        {
            get
            {
                return ResourceManager.GetString("MainForm_WriterTransferCompleted_Writing_Language___", resourceCulture);
            }
        }

        internal static string MainForm_MainForm_All_file_filter_text
        {
            get
            {
                return ResourceManager.GetString("MainForm_MainForm_All_file_filter_text", resourceCulture);
            }
        }

        internal static string MainForm_MainForm_All_supported_filter_text
        {
            get
            {
                return ResourceManager.GetString("MainForm_MainForm_All_supported_filter_text", resourceCulture);
            }
        }

        internal static string MainForm_MainForm_FPC_Filter
        {
            get
            {
                return ResourceManager.GetString("MainForm_MainForm_FPC_Filter", resourceCulture);
            }
        }

        internal static string MainForm_MainForm_PCF_Filter
        {
            get
            {
                return ResourceManager.GetString("MainForm_MainForm_PCF_Filter", resourceCulture);
            }
        }

        internal static string MainForm_NullCommsDevice
        {
            get
            {
                return ResourceManager.GetString("MainForm_NullCommsDevice", resourceCulture);
            }
        }

        internal static string MainForm_OpenConfigurationFile_Flash_Tool_does_not_support_reading_of_this_file_version__
        {
            get
            {
                return ResourceManager.GetString("MainForm_OpenConfigurationFile_Flash_Tool_does_not_support_reading_of_this_file_version__", resourceCulture);
            }
        }

        internal static string USB_Module_Connected_with_fw_string
        {
            get
            {
                return ResourceManager.GetString("USB_Module_Connected_with_fw_string", resourceCulture);
            }
        }

        internal static string fetch_configuration_button_text
        {
            get
            {
                return ResourceManager.GetString("fetch_configuration_button_text", resourceCulture);
            }
        }

        internal static string send_configuration_button_text
        {
            get
            {
                return ResourceManager.GetString("send_configuration_button_text", resourceCulture);
            }
        }
    }
}
