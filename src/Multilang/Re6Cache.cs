using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Security;
using System.Threading;
using System.Xml;
using System.Reflection;
using BeltaVan.Windows;
using BeltaVan.Properties;
using System.Resources;
using System.Linq;
using System.IO;

namespace BeltaVan.Multilang
{
    /// <summary>
    /// Holds one shared language document, reached through Current. When no file is found,
    /// resources stays null and every lookup falls back to empty results or built-in resources.
    /// </summary>
    public partial class Re6Cache
    {
        /// <summary>
        /// String Control Name
        /// </summary>
        public const string CTRL_NAME_STRING = "String";

        /// <summary>
        /// String Label Control Name
        /// </summary>
        public const string CTRL_NAME_LABEL = "BaseLabel";

        /// <summary>
        /// String TextBox Control Name
        /// </summary>
        public const string CTRL_NAME_TEXT_BOX = "BaseTextBox";

        /// <summary>
        /// String MaskedTextBox Control Name
        /// </summary>
        public const string CTRL_NAME_MASKED_BOX = "BaseMaskedBox";

        /// <summary>
        /// DataGridView Control Name
        /// </summary>
        public const string CTRL_NAME_DATA_GRID_VIEW = "BaseDataGridView";

        /// <summary>
        /// RadioButton Control Name
        /// </summary>
        public const string CTRL_NAME_RADIO_BUTTON = "BaseRadioButton";

        /// <summary>
        /// Button Control Name
        /// </summary>
        public const string CTRL_NAME_BUTTON = "BaseButton";

        /// <summary>
        /// GroupBox Control Name
        /// </summary>
        public const string CTRL_NAME_GROUPBOX = "BaseGroupBox";

        /// <summary>
        /// CheckBox Control Name
        /// </summary>
        public const string CTRL_NAME_CHECKBOX = "BaseCheckBox";

        /// <summary>
        /// ComboBox Control Name
        /// </summary>
        public const string CTRL_NAME_COMBOBOX = "BaseComboBox";

        /// <summary>
        /// MenuStrip Control Name
        /// </summary>
        public const string CTRL_NAME_MENUSTRIP = "BaseMenuStrip";

        /// <summary>
        /// MenuItem Control Name
        /// </summary>
        public const string CTRL_NAME_TOOLSTRIPMENUITEM = "BaseToolStripMenuItem";

        /// <summary>
        /// TabPage Control Name
        /// </summary>
        public const string CTRL_NAME_TABPAGE = "BaseTabPage";

        /// <summary>
        /// TabControl Control Name
        /// </summary>
        public const string CTRL_NAME_TABCONTROL = "BaseTabControl";

        /// <summary>
        /// Title Control Name
        /// </summary>
        public const string CTRL_NAME_TITLE = "Title";
        /// <summary>
        /// Language Resx Assembly Name
        /// </summary>
        private static string name = @"BeltaVan.Language";

        /// <summary>
        /// Re6 language resources instance
        /// </summary>
        private static Re6Cache current;

        /// <summary>
        /// Language Culture Info
        /// </summary>
        private static string culture;

        /// <summary>
        /// Singleton object
        /// </summary>
        private static readonly object syncLock = new object();

        /// <summary>
        /// Language resource
        /// </summary>
        private System.Xml.XmlDocument resources;
        /// <summary>
        /// Changing Name affects only instances built later. Current builds a new one only when
        /// none exists or the UI culture has changed.
        /// </summary>
        public static string Name
        {
            get { return Re6Cache.name; }
            set { Re6Cache.name = value; }
        }

        #region Constructor
        /// <summary>
        /// Constructor
        /// </summary>
        private Re6Cache()
        {
            //get language info
            culture = System.Threading.Thread.CurrentThread.CurrentUICulture.Name;

            //get the folder of the running program (the process's main module is the runtime
            //itself under Mono, so the program's own assembly names the folder)
            string directory = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);

            //Read language resource from xml file
            String[] fileArray = Directory.GetFiles(directory, string.Format("{0}.xml", Re6Cache.name));

            //make sure a file has been found
            if (fileArray.Length > 0)
            {
                // The pattern has no wildcard, so at most the exact file name matches. Only the
                // first result is used.
                String fileName = fileArray[0];
                try
                {
                    // resources is assigned before Load, so a failed load leaves an empty document
                    // rather than null. Lookups then find nothing, and texts come from the
                    // built-in resources.
                    resources = new XmlDocument();
                    // With no resolver, external DTDs and entities are not fetched while the file
                    // loads.
                    resources.XmlResolver = null;
                    resources.Load(fileName);
                }
                catch (XmlException ex)
                {
                    Trace.TraceError("Failed to load the language resource, error message=[{0}]", ex);
                }
                catch (Exception ex)
                {
                    Trace.TraceError("Failed to load the language resource, error message=[{0}]", ex);
                }
            }
        }
        #endregion

        

        /// <summary>
        /// Gets singleton language instance
        /// </summary>
        public static Re6Cache Current
        {
            get
            {
                // The instance is rebuilt when the UI culture differs from the one the last
                // constructor recorded in culture. The file looked up is always Name + ".xml", so
                // a rebuild reloads that file and does not switch to a culture-specific one.
                if (Re6Cache.current == null || culture != Thread.CurrentThread.CurrentUICulture.Name)
                {
                    lock (syncLock)
                    {
                        if (Re6Cache.current == null)
                        {
                            //create new language resources instance
                            Re6Cache.current = new Re6Cache();
                        }
                    }

                    //check if culture has changed
                    if(culture != Thread.CurrentThread.CurrentUICulture.Name)
                    {
                        //create new language resources instance
                        lock (syncLock)
                        {
                            Re6Cache.current = new Re6Cache();
                        }
                    }
                }
                return Re6Cache.current;

            }
        }

        /// <summary>
        /// Gets the configuration node
        /// </summary>
        /// <returns>mapName XmlNode</returns>
        public XmlNode GetMapConfiguration(string mapName)
        {
            XmlNodeList nodeList = null;
            XmlNode node = null;

            if (resources != null)
            {
                string exp = string.Format("Re6/Features/Feature[@name='{0}']", mapName);
                nodeList = this.resources.SelectNodes(exp);
                if (nodeList != null)
                {
                    // Item(0) is null when no feature matches, so an unknown mapName returns null.
                    // With duplicate names, the first one wins.
                    node = nodeList.Item(0);
                }
            }
            return node;
        }

        /// <summary>
        /// Returns Controls KeyValuePair
        /// </summary>
        public Dictionary<string, string> CreateTypeDictionary(XmlNode mapNode, string strType, string mapName)
        {
            Dictionary<string, string> newList = new Dictionary<string, string>();
            // The path starts at the document's root, so mapNode may be any node of the
            // document, such as the Feature node GetMapConfiguration returns.
            XmlNodeList mapNodeList = mapNode.SelectNodes(string.Format("/Re6/Features/Feature[@name='{0}']/{1}", mapName, strType));
            
            foreach (XmlNode con in mapNodeList)
            {
                if (con is XmlElement)
                {
                    XmlElement item = (XmlElement)con;
                    string key = item.GetAttribute("id");
                    string value = item.GetAttribute("text");
                    // Entries with an empty or missing id or text are skipped. For duplicate ids,
                    // the first entry is kept.
                    if (!string.IsNullOrEmpty(key) && !string.IsNullOrEmpty(value))
                    {
                        if (!newList.ContainsKey(key))
                        {
                            newList.Add(key, value);
                        }
                    }
                }
            }

            return newList;
        }

        /// <summary>
        /// Gets the Title nodes Element Value
        /// </summary>
        /// <param name="mapNode"></param>
        public string GetTitleElement(XmlNode mapNode)
        {
            string strRetValue = string.Empty;

            if (mapNode != null)
            {
                XmlElement xmlElementRoot = mapNode as XmlElement;
                // A missing text attribute yields an empty string, so the title is never null
                // here.
                strRetValue = xmlElementRoot.GetAttribute("text");
            }

            return strRetValue;
        }

        /// <summary>
        /// Gets the Texts nodes Element Value
        /// </summary>
        /// <param name="name"></param>
        public string GetTextElement(string name)
        {
            //XMLからの取得でなければ、Resources.resx から取得する
            XmlNodeList nodeList;
            String strRetValue = string.Empty;
            XmlNode node = null;

            if (resources != null)
            {
                string exp = string.Format("Re6/Texts/Text[@id='{0}']", name);
                nodeList = this.resources.SelectNodes(exp);
                if (nodeList.Item(0) != null)
                {
                    node = nodeList.Item(0);
                    if (node != null)
                    {
                        strRetValue = node.InnerText;
                    }
                }
            }
            // An empty text in the XML counts as missing and also falls back to the resx
            // resources.
            if (strRetValue == null || string.IsNullOrEmpty(strRetValue))
            {
                // A key that Resources does not hold either, such as a hidden one, is its own text.
                strRetValue = Resources.ResourceManager.GetString(name) ?? name;
            }

            // The two characters backslash and n become a line break. For example, "Line1\nLine2"
            // shows as two lines.
            strRetValue = strRetValue.Replace(@"\n", Environment.NewLine);

            return strRetValue;
        }


        /// <summary>
        /// Writes the list elements
        /// </summary>
        private void WriteListElem(XmlWriter writer, string label, Dictionary<string, string> list)
        {
            if (list != null && list.Count > 0)
            {
                foreach (string name in list.Keys)
                {
                    string value;
                    list.TryGetValue(name, out value);

                    // Writes one element per entry, named after the control label, with id and
                    // text attributes. This is the same shape CreateTypeDictionary reads back.
                    writer.WriteStartElement(label);
                    writer.WriteAttributeString("text", value);
                    writer.WriteAttributeString("id", name);
                    writer.WriteEndElement();
                }
            }
        }

        private void WriteListStrings(XmlWriter writer, string label, Dictionary<string, string> list)
        {
            if (list != null && list.Count > 0)
            {
                foreach (string name in list.Keys)
                {
                    string value;
                    list.TryGetValue(name, out value);

                    writer.WriteStartElement(label);
                    writer.WriteAttributeString("id", name);
                    // The value is written without escaping, so any < or & in it must already be
                    // escaped. Otherwise the file will not load again.
                    writer.WriteRaw(value);
                    writer.WriteEndElement();
                    writer.WriteRaw("");
                }
            }
        }

        /// <summary>
        /// Map configuration
        /// </summary>
        public void WriteMapConfiguration(string xmlFileName, string mapName, string mapValue
                                            , string[] userCtrlArray, Dictionary<string, string>[] dictionatyList, Dictionary<string, string> dictionatyStrings)
        {
            // Any failure while writing is only traced and is never rethrown to the caller.
            XmlWriter writer = null;
            try
            {
                XmlWriterSettings setting = new XmlWriterSettings();
                setting.Indent = true;
                writer = XmlWriter.Create(xmlFileName, setting);

                writer.WriteStartElement("Re6");
                writer.WriteStartElement("Features");
                writer.WriteStartElement("Feature");
                writer.WriteAttributeString("name", mapName);
                writer.WriteAttributeString("text", mapValue);

                // userCtrlArray and dictionatyList are parallel, so label i is written with
                // dictionary i. A null or empty dictionary writes no elements for its label.
                for (int index = 0; index < userCtrlArray.Length; index++)
                {
                    WriteListElem(writer, userCtrlArray[index], dictionatyList[index]);
                }

                // Closes Feature and then Features, so Texts becomes their sibling under Re6. This
                // matches the Re6/Texts/Text path that GetTextElement queries.
                writer.WriteEndElement();
                writer.WriteEndElement();

                writer.WriteStartElement("Texts");

                WriteListStrings(writer, "Text", dictionatyStrings);
                writer.WriteEndElement();

                writer.WriteEndElement();

                writer.Flush();
                writer.Close();

            }
            catch (Exception ex)
            {
                Trace.TraceError("Failed to write the map file, error message=[{0}]", ex);
            }
            finally
            {
                if (writer is XmlWriter)
                {
                    writer.Close();
                }
            }
        }
    }
}
