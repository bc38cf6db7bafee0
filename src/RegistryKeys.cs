/*
 * Keeps three integer application settings (Settings, Verbosity and an HWKey format marker) in
 * memory and stores them as DWORD values under one per-user registry path, alongside static
 * helpers that list, test and delete registry keys and values. An instance starts at defaults;
 * RegistryKeysRead replaces them from the registry only when the stored marker matches the
 * expected one, and RegistryKeysWrite saves all three. Each static helper maps a RegistryHive to
 * LocalMachine, CurrentUser or ClassesRoot, with every other hive going to Users, and it catches
 * exceptions so callers see false or an empty array instead. DeleteKeysForAllUsers and
 * DeleteValueForAllUsers pair EnumUsersRegkeys with these helpers to apply one deletion under
 * every profile listed under HKEY_USERS, logging each removal.
 */
using Microsoft.Win32;
using System.Collections.Generic;
using System;

namespace BeltaVan
{
  public class RegistryKeys
  {
    private const string REGROOT = "HKEY_CURRENT_USER";
    private const string REGPATH_SW = "SOFTWARE\\Custom\\DriverManager\\App. settings";
    private const string REGKEY_SETTINGS = "Settings";
    private const string REGKEY_VERBOSITY = "Verbosity";
    private const string REGKEY_HWKEY = "HWKey";
    /// <summary>
    /// Registry.GetValue and Registry.SetValue take a full path that starts with the hive name, so
    /// this spells out REGROOT followed by REGPATH_SW.
    /// </summary>
    private const string regKeyPath = "HKEY_CURRENT_USER\\SOFTWARE\\Custom\\DriverManager\\App. settings";
    /// <summary>
    /// Stored settings are accepted only when their HWKey value equals this; any other number makes
    /// RegistryKeysRead ignore them and fall back to defaults.
    /// </summary>
    private const int HWKEY_CURRENT = 0;
    /// <summary>
    /// HKLM\SOFTWARE\&lt;FOLDER_PROJECT_NAME&gt; holds a key per form of the company.
    /// </summary>
    public const string FOLDER_PROJECT_NAME = "BeltaVan";
    /// <summary>
    /// The binary value of a form's key that says the form is the company's.
    /// </summary>
    public const string FOLDER_PRODUCT_NAME = "ProductData";
    /// <summary>
    /// The company's driver updates are signed by catalogs named package_yyyymmdd.cat.
    /// </summary>
    public const string PACKAGE_UDPATE_ = "package_";
    /// <summary>
    /// These fields hold the values in memory only; the registry is touched just when
    /// RegistryKeysRead or RegistryKeysWrite is called.
    /// </summary>
    private int settingsValue;
    private int verbosityValue;
    private int hwKeyValue;

    public int RegKeySettings
    {
      get
      {
        return this.settingsValue;
      }
      set
      {
        this.settingsValue = value;
      }
    }

    public int RegKeyVerbosity
    {
      get
      {
        return this.verbosityValue;
      }
      set
      {
        this.verbosityValue = value;
      }
    }

    public int RegKeyHwKey
    {
      get
      {
        return this.hwKeyValue;
      }
      set
      {
        this.hwKeyValue = value;
      }
    }

    public RegistryKeys()
    {
      // Starting at defaults lets the object be used before any read, and a read that rejects the
      // stored data leaves the same values.
      this.SetDefaultRegistryKeyValues();
    }

    /// <summary>
    /// Verbosity is reset to VERBOSITY_OFF here, whereas RegistryKeysRead uses VERBOSITY_DEFAULT
    /// when the marker matches but the Verbosity value is absent.
    /// </summary>
    public void SetDefaultRegistryKeyValues()
    {
      this.RegKeySettings = Consts.SETTINGS_DEFAULT;
      this.RegKeyVerbosity = Log.VERBOSITY_OFF;
      this.RegKeyHwKey = HWKEY_CURRENT;
    }

    public void CleanOldSWName()
    {
      try
      {
                // Only the child key named Jobs_NotUsed under the settings path is removed; when
                // it is absent the helper returns false and nothing else happens.
                RegistryKeys.DeleteKeyAndSubKeys(RegistryHive.CurrentUser, REGPATH_SW, "Jobs_NotUsed");
      }
      catch (Exception ex)
      {
      }
    }

    /// <summary>
    /// Trace: with no HWKey value or no key, GetValue returns the given null and defaults are
    /// applied; a stored HWKey of 1 differs from 0, so defaults are applied and Settings and
    /// Verbosity are never read; a stored 0 leads on to reading both.
    /// </summary>
    public void RegistryKeysRead()
    {
      if (Registry.GetValue(regKeyPath, REGKEY_HWKEY, null) == null)
      {
        this.SetDefaultRegistryKeyValues();
        return;
      }
      // The value is fetched a second time and unboxed to int, matching the DWord kind that
      // RegistryKeysWrite stores.
      this.RegKeyHwKey = (int) Registry.GetValue(regKeyPath, REGKEY_HWKEY, null);
      if (this.RegKeyHwKey != HWKEY_CURRENT)
      {
        this.SetDefaultRegistryKeyValues();
        return;
      }
      // When the key exists but a value is absent, GetValue returns the default passed here, so
      // each setting falls back on its own.
      this.RegKeySettings = (int) Registry.GetValue(regKeyPath, REGKEY_SETTINGS, Consts.SETTINGS_DEFAULT);
      this.RegKeyVerbosity = (int) Registry.GetValue(regKeyPath, REGKEY_VERBOSITY, Log.VERBOSITY_DEFAULT);
    }

    public void RegistryKeysWrite()
    {
      // SetValue creates the key path if needed; writing HWKey with the other two is what lets a
      // later read accept them, provided RegKeyHwKey still holds HWKEY_CURRENT.
      Registry.SetValue(regKeyPath, REGKEY_HWKEY, this.RegKeyHwKey, RegistryValueKind.DWord);
      Registry.SetValue(regKeyPath, REGKEY_SETTINGS, this.RegKeySettings, RegistryValueKind.DWord);
      Registry.SetValue(regKeyPath, REGKEY_VERBOSITY, this.RegKeyVerbosity, RegistryValueKind.DWord);
    }

    /// <summary>
    /// Lists the top-level names under HKEY_USERS; a loaded profile appears under its SID and also
    /// under a SID_Classes twin, which the filter drops, and the checks upper-case the name so they
    /// ignore case.
    /// </summary>
    public static string[] EnumUsersRegkeys()
    {
      List<string> stringList = new List<string>();
      string[] keys = RegistryKeys.EnumSubKeys(RegistryHive.Users, "");
      for (int index = 0; index < keys.Length; ++index)
      {
        string value = keys[index];
        // Entries whose name is a software, machine or user-hive path, or a user's _Classes key,
        // are skipped and not listed as profiles.
        if (value.ToUpper().IndexOf("SOFTWARE") != -1)
          continue;
        if (value.ToUpper().IndexOf("HKEY_USERS") != -1)
          continue;
        if (value.ToUpper().IndexOf("HKLM") != -1)
          continue;
        if (value.ToUpper().IndexOf("_CLASSES") != -1)
          continue;
        stringList.Add(keys[index]);
      }
      return stringList.ToArray();
    }

    /// <summary>
    /// For each listed profile, and then for the current user's hive, strKey is a path relative to
    /// that hive root and is removed only if it exists and has no subkeys. Because the current
    /// user's hive is also loaded under HKEY_USERS, its copy may already be gone by the final
    /// check, which then finds nothing.
    /// </summary>
    public static void DeleteKeysForAllUsers(string strKey)
    {
      string[] strArray = RegistryKeys.EnumUsersRegkeys();
      if (strArray == null)
        return;
      for (int index = 0; index < strArray.Length; ++index)
      {
        string regPath = strArray[index];
        // KeyExists is needed first because EnumSubKeys also returns an empty array for a missing
        // key, so an empty result alone cannot tell absent from empty.
        if (RegistryKeys.KeyExists(RegistryHive.Users, regPath + "\\" + strKey) && RegistryKeys.EnumSubKeys(RegistryHive.Users, regPath + "\\" + strKey).Length == 0)
        {
          RegistryKeys.DeleteKeyAndSubKeys(RegistryHive.Users, regPath + "\\" + strKey, null);
          // RegistryHive is concatenated as its enum name, for example Users, between the text
          // pieces of the log line.
          object[] objArray = new object[6];
          objArray[0] = (object) "";
          objArray[1] = (object) RegistryHive.Users;
          objArray[2] = (object) "\\User 10";
          objArray[3] = (object) regPath;
          objArray[4] = (object) " -> ";
          objArray[5] = (object) strKey;
          LogOperations.Write(string.Concat(objArray));
        }
      }
      if (RegistryKeys.KeyExists(RegistryHive.CurrentUser, strKey) && RegistryKeys.EnumSubKeys(RegistryHive.CurrentUser, strKey).Length == 0)
      {
        RegistryKeys.DeleteKeyAndSubKeys(RegistryHive.CurrentUser, strKey, null);
        object[] objArray1 = new object[4];
        objArray1[0] = (object) "";
        objArray1[1] = (object) RegistryHive.CurrentUser;
        objArray1[2] = (object) "\\Current User";
        objArray1[3] = (object) strKey;
        LogOperations.Write(string.Concat(objArray1));
      }
    }

    /// <summary>
    /// Unlike DeleteKeysForAllUsers, there is no separate pass over the CurrentUser hive; failures
    /// for one profile are caught so the loop goes on to the next.
    /// </summary>
    public static void DeleteValueForAllUsers(string strKey, string strValue)
    {
      string[] strArray = RegistryKeys.EnumUsersRegkeys();
      if (strArray == null)
        return;
      for (int index = 0; index < strArray.Length; ++index)
      {
        string strRegPathPattern1 = strArray[index];
        try
        {
          // Only a value that was deleted is logged.
          if (!RegistryKeys.DeleteValue(RegistryHive.Users, strRegPathPattern1 + "\\" + strKey, strValue))
            continue;
          object[] objArray = new object[8];
          objArray[0] = (object) "";
          objArray[1] = (object) RegistryHive.Users;
          objArray[2] = (object) "";
          objArray[3] = (object) strRegPathPattern1;
          objArray[4] = (object) "";
          objArray[5] = (object) strKey;
          objArray[6] = (object) "";
          objArray[7] = (object) strValue;
          LogOperations.Write(string.Concat(objArray));
        }
        catch (Exception ex)
        {
        }
      }
    }

    /// <summary>
    /// An empty path opens the hive root itself. A missing key leaves registryKey2 null, the call
    /// on it throws, and the catch returns the names gathered so far, which is none.
    /// </summary>
    public static string[] EnumSubKeys(RegistryHive rh, string strRegPath)
    {
      RegistryKey registryKey2 = null;
      List<string> stringList = new List<string>();
      try
      {
        if (rh == RegistryHive.LocalMachine)
          registryKey2 = Registry.LocalMachine.OpenSubKey(strRegPath);
        else if (rh == RegistryHive.CurrentUser)
          registryKey2 = Registry.CurrentUser.OpenSubKey(strRegPath);
        else if (rh == RegistryHive.ClassesRoot)
          registryKey2 = Registry.ClassesRoot.OpenSubKey(strRegPath);
        else
          registryKey2 = Registry.Users.OpenSubKey(strRegPath);
        string[] subKeyNames = registryKey2.GetSubKeyNames();
        for (int index = 0; index < subKeyNames.Length; ++index)
        {
          string strRegPath1 = subKeyNames[index];
          RegistryKey registryKey1 = registryKey2.OpenSubKey(strRegPath1);
          string str = registryKey1.Name;
          registryKey1.Close();
          // Each child's Name is its full path, so only the text after the last backslash is kept;
          // e.g. HKEY_USERS\S-1-5-18\Software yields Software, and a name with no backslash gives
          // -1 + 1 = 0 and stays whole.
          int length = str.LastIndexOf('\\') + 1;
          str = str.Substring(length);
          stringList.Add(str);
        }
        registryKey2.Close();
      }
      catch (Exception ex)
      {
      }
      return stringList.ToArray();
    }

    /// <summary>
    /// With strKey null or empty, strRegPath itself is deleted from the hive root; otherwise only
    /// the child strKey beneath strRegPath is deleted. Opening strRegPath first makes a missing
    /// path return false, and true means no exception occurred.
    /// </summary>
    public static bool DeleteKeyAndSubKeys(RegistryHive rh, string strRegPath, string strKey)
    {
      RegistryKey rootKey;
      RegistryKey registryKey = null;
      try
      {
        if (rh == RegistryHive.LocalMachine)
          rootKey = Registry.LocalMachine;
        else if (rh == RegistryHive.CurrentUser)
          rootKey = Registry.CurrentUser;
        else if (rh == RegistryHive.ClassesRoot)
          rootKey = Registry.ClassesRoot;
        else
          rootKey = Registry.Users;
        registryKey = rootKey.OpenSubKey(strRegPath, true);
        if (registryKey == null)
          return false;
        if (string.IsNullOrEmpty(strKey))
        {
          // The handle on strRegPath is closed before that same key is deleted from its root.
          registryKey.Close();
          rootKey.DeleteSubKeyTree(strRegPath);
        }
        else
        {
          // The one-argument DeleteSubKeyTree throws when the child does not exist, so a missing
          // child ends in the catch and returns false.
          registryKey.DeleteSubKeyTree(strKey);
          registryKey.Close();
        }
      }
      catch (Exception)
      {
        if (registryKey != null)
          registryKey.Close();
        return false;
      }
      return true;
    }

    /// <summary>
    /// Returns false for a missing key, an empty value name or any exception, including the one
    /// RegistryKey.DeleteValue throws for an absent value, so true means the value existed and was
    /// removed, which is what DeleteValueForAllUsers relies on before logging.
    /// </summary>
    public static bool DeleteValue(RegistryHive rh, string strRegPath, string strValue)
    {
      RegistryKey registryKey = null;
      try
      {
        if (rh == RegistryHive.LocalMachine)
          registryKey = Registry.LocalMachine.OpenSubKey(strRegPath, true);
        else if (rh == RegistryHive.CurrentUser)
          registryKey = Registry.CurrentUser.OpenSubKey(strRegPath, true);
        else if (rh == RegistryHive.ClassesRoot)
          registryKey = Registry.ClassesRoot.OpenSubKey(strRegPath, true);
        else
          registryKey = Registry.Users.OpenSubKey(strRegPath, true);
        if (registryKey == null)
          return false;
        if (string.IsNullOrEmpty(strValue))
        {
          registryKey.Close();
          return false;
        }
        registryKey.DeleteValue(strValue);
        registryKey.Close();
      }
      catch (Exception ex)
      {
        if (registryKey != null)
          registryKey.Close();
        return false;
      }
      return true;
    }

    /// <summary>
    /// The key is opened for writing, so if that access is refused the exception is caught and
    /// false is returned even though the key is present.
    /// </summary>
    public static bool KeyExists(RegistryHive rh, string strRegPath)
    {
      Microsoft.Win32.RegistryKey registryKey = null;
      try
      {
        if (rh == RegistryHive.LocalMachine)
          registryKey = Registry.LocalMachine.OpenSubKey(strRegPath, true);
        else if (rh == RegistryHive.CurrentUser)
          registryKey = Registry.CurrentUser.OpenSubKey(strRegPath, true);
        else if (rh == RegistryHive.ClassesRoot)
          registryKey = Registry.ClassesRoot.OpenSubKey(strRegPath, true);
        else
          registryKey = Registry.Users.OpenSubKey(strRegPath, true);
        if (registryKey == null)
          return false;
        registryKey.Close();
      }
      catch (Exception ex)
      {
        return false;
      }
      return true;
    }

    /// <summary>
    /// Returns each value name paired with its data; RegistryValueOptions.None lets expandable
    /// strings come back with environment variables expanded, and a missing key gives an empty
    /// array through the catch.
    /// </summary>
    public static Tuple<string, object>[] EnumSubValues(RegistryHive rh, string strRegPath)
    {
      RegistryKey registryKey1 = null;
      List<Tuple<string, object>> valueList = new List<Tuple<string, object>>();
      try
      {
        if (rh == RegistryHive.LocalMachine)
          registryKey1 = Registry.LocalMachine.OpenSubKey(strRegPath);
        else if (rh == RegistryHive.CurrentUser)
          registryKey1 = Registry.CurrentUser.OpenSubKey(strRegPath);
        else if (rh == RegistryHive.ClassesRoot)
          registryKey1 = Registry.ClassesRoot.OpenSubKey(strRegPath);
        else
          registryKey1 = Registry.Users.OpenSubKey(strRegPath);
        string[] strArray = registryKey1.GetValueNames();
        for (int index = 0; index < strArray.Length; ++index)
        {
          string strValueName = strArray[index];
          object value = registryKey1.GetValue(strValueName, null, RegistryValueOptions.None);
          Tuple<string, object> valuePair = new Tuple<string, object>(strValueName, value);
          valueList.Add(valuePair);
        }
        registryKey1.Close();
      }
      catch (Exception ex)
      {
      }
      return valueList.ToArray();
    }
  }
}
