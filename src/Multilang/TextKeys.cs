namespace BeltaVan.Multilang
{
    /// <summary>
    /// Text lookup by key, through Re6Cache: the language file first, then Resources.
    /// </summary>
    public static class Res
    {
        public static string GetTextElement(string key)
        {
            return Re6Cache.Current.GetTextElement(key);
        }
    }

    public partial class Re6Cache
    {
        /// <summary>
        /// The texts are kept flat by key, so the section only groups the callers' keys.
        /// </summary>
        public string GetTextElement(string section, string name)
        {
            return GetTextElement(name);
        }

        public string GetTextElement(DS.Enums.ENUMS textId)
        {
            return GetTextElement(textId.ToString());
        }
    }
}

namespace BeltaVan
{
    using BeltaVan.Multilang;

    /// <summary>
    /// Keys of the texts CommonSystemFunctions writes to the logs.
    /// </summary>
    public static class Model
    {
        public const string CNFILE_ERROR_UNDELETED = "CNFILE_ERROR_UNDELETED";
        public const string CNFILE_ERROR_UNDELETED_END = "CNFILE_ERROR_UNDELETED_END";
        public const string DATA_DELETE_FORMS = "DATA_DELETE_FORMS";
        public const string PRINTER_DEVICE_INSTANCE_ID = "PRINTER_DEVICE_INSTANCE_ID";
        public const string PRINTER_CONTAINER_ID = "PRINTER_CONTAINER_ID";
        public const string DATA_DELETE_PRINTER = "DATA_DELETE_PRINTER";
        public const string DATA_DELETE_PRINTER_SETTINGS = "DATA_DELETE_PRINTER_SETTINGS";
        public const string DATA_DELETE_USBPRINT = "DATA_DELETE_USBPRINT";
        public const string ERROR_DELETE_FORM = "ERROR_DELETE_FORM";
        public const string DATA_DELETE_FORM = "DATA_DELETE_FORM";
        public const string DATA_OK_DELETE_FORM = "DATA_OK_DELETE_FORM";
        public const string LOG_DATA_DELETE_FORM_ERROR = "LOG_DATA_DELETE_FORM_ERROR";
    }

    /// <summary>
    /// Texts of the LM files cleanup.
    /// </summary>
    public static class PromptStrings
    {
        public static string PS_InfPath { get { return Re6Cache.Current.GetTextElement("PS_InfPath"); } }
        public static string PS_SpoolerStopped { get { return Re6Cache.Current.GetTextElement("PS_SpoolerStopped"); } }
        public static string PS_SpoolerStarted { get { return Re6Cache.Current.GetTextElement("PS_SpoolerStarted"); } }
    }

    public static class PromptStringsId
    {
        public enum LangKeys
        {
            Main_LMRemovingFailed,
            Main_LMRemoved
        }
    }

    public static class LangManager
    {
        /// <summary>
        /// The text of textId with arg in its {0}.
        /// </summary>
        public static string Combine(int textId, string arg)
        {
            return string.Format(Re6Cache.Current.GetTextElement(((PromptStringsId.LangKeys)textId).ToString()), arg);
        }
    }

    /// <summary>
    /// Texts of the main window's log entries.
    /// </summary>
    public static class Translations
    {
        public static string mainForm_log_disableLog { get { return Re6Cache.Current.GetTextElement("mainForm_log_disableLog"); } }
        public static string mainForm_log_enableLog { get { return Re6Cache.Current.GetTextElement("mainForm_log_enableLog"); } }
        public static string mainForm_log_enter { get { return Re6Cache.Current.GetTextElement("mainForm_log_enter"); } }
    }

    public static class StringCompare
    {
        /// <summary>
        /// Replaces every occurrence of strFind, ignoring case, then turns the escapes "\n" and
        /// "\t" into their characters.
        /// </summary>
        public static string ReplaceIgnoreCaseAndUnescape(string strSource, string strFind, string strReplace)
        {
            string result = System.Text.RegularExpressions.Regex.Replace(strSource, System.Text.RegularExpressions.Regex.Escape(strFind), strReplace.Replace("$", "$$"), System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            return result.Replace(@"\n", "\n").Replace(@"\t", "\t");
        }
    }
}

namespace DS.Enums
{
    /// <summary>
    /// Keys of the texts the delete-device page shows in its dialogs.
    /// </summary>
    public enum ENUMS
    {
        dlg_translate_Please_Wait,
        menu_root,
        dlg_translate_Uninstalling,
        dlg_translate_Information,
        dlg_translate_Uninstall_Completed,
        dlgs_translate_Idefix,
        error_dlg_translate_Error11,
        error_dlg_translate_Error12,
        error_dlg_translate_Unknown_Error,
        error_dlg_translate_delete_garbage_LM_files
    }
}
