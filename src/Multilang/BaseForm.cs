/*
 * Translates a form's controls when it loads, using an XML map fetched from Re6Cache by the form's
 * Name, and can also write a fresh map. OnLoad builds one name-to-text dictionary for each
 * supported control type from that map. InitializeComponentParameterized then finds controls by
 * name through SearchForControls and FindControls and applies the texts. When
 * ApplicationSwitch.DO_WRITE_MAP_XML is set, WrteMapXml collects the current texts of every
 * ITranslatable descendant through GetAllControls and GetComponentParameterized, adds the resource
 * strings for the current UI culture and hands everything to Re6Cache. Writing runs after
 * translating, so when a map was found the new map records the already translated texts.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Management;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Resources;
using System.Xml;
using System.Xml.XPath;
using BeltaVan.Windows;

namespace BeltaVan.Multilang
{
	/// <summary>
	/// Descrizione di riepilogo per BaseForm.
	/// </summary>
	public class BaseForm : System.Windows.Forms.Form, ITranslatable
	{
		/// <summary>
		/// FindControls descends only into child controls that implement ITranslatable and have
		/// this flag true, so setting it false on a nested translatable container hides the
		/// controls below it from name lookups during translation.
		/// </summary>
		public bool Translatable { get; set; } = true;

		/// <summary>
		/// Base name of the resource set that GetAllResourcesStrings loads from the assembly of
		/// resourcesType.
		/// </summary>
		private string				APP_RESOURCE_STRING = "BeltaVan.Properties.Resources";
		/// <summary>
		/// Only its Assembly is used, to locate the resources named by APP_RESOURCE_STRING.
		/// </summary>
		private System.Type			resourcesType;
		/// <summary>
		/// Created in InitializeComponent and released in Dispose.
		/// </summary>
		private System.ComponentModel.IContainer baseComponents;

		internal RegistryKeys regKeys;
		internal System.ComponentModel.IContainer components;
		internal System.Windows.Forms.ToolStripMenuItem toolStripMenuItem1;
		internal System.Windows.Forms.ToolStripMenuItem enableLogToolStripMenuItem;
		internal BaseButton buttonClean;
		internal System.Windows.Forms.TabPage tabPageButtons;
		internal System.Windows.Forms.TabPage tabPageOpDeleteDevice;
		internal BeltaVan.OperationForms.UCOperationDeleteDevice ucOperationDeleteDevice;
		internal BeltaVan.OperationForms.UCOperationClean ucOperationClean;
		internal System.Windows.Forms.PictureBox pictureBoxLogo;
		internal BaseLabel baseLabelSelectOperation;
		internal int mainTableLayoutHeight;
		internal System.Windows.Forms.TableLayoutPanel tableLayoutPanel;
		internal System.Windows.Forms.Label labelProductName;
		internal System.Windows.Forms.PictureBox pictureBox1;
		internal System.Windows.Forms.TableLayoutPanel tableLayoutPanelTop;
		internal BaseLabel baseLabelMessage;
		internal BaseButton baseButton1;
		internal System.Windows.Forms.TableLayoutPanel tableLayoutPanelBottom;

		/// <summary>
		/// Classe di base per applicazioni Form multilingua
		/// Per fare in modo che il plugin Re6 carichi automaticamente
		/// i controlli multilingua lasciare attiva la variabile
		/// ApplicationSwitch.DO_WRITE_MAP_XML;
		/// Se il plugin re6 è attivo creerà automaticamnete il file map\Form1.xml
		/// che conterrà la mappa di riconoscimento dei controlli multilingua
		/// Per modificare la traduzione agire dentro il file Resources del form
		/// In formato abbreviato {Nomeform}.Resources.{lingua}.resx
		/// assicurarsi di inserire tutte le traduzioni all'interno di quel fiel.
		/// </summary>
		public BaseForm()
		{
			// Set before InitializeComponent so that GetAllResourcesStrings has an assembly to
			// search when the map is written at load.
			this.resourcesType = typeof(global::BeltaVan.Properties.Resources);
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}
		#region elenco di funzioni

		/// <summary>
		/// Collects into list the ITranslatable controls whose Name matches findStr. Controls.Find
		/// already searches every depth below ctrl, and the loop below also recurses into
		/// translatable children, which search their own subtrees again. Example: form →
		/// translatable panel P → label named "x". The deep Find from the form returns the label,
		/// and the recursion into P returns it a second time, so the label appears twice and gets
		/// its text set twice.
		/// </summary>
		private void FindControls(Control ctrl, ref List<Control> list, string findStr)
		{
			Control[] ctrls = ctrl.Controls.Find(findStr, true);
			// The type test also rules out a null result.
			if (ctrls is Control[] && ctrls.Length > 0) 
			{
				foreach (Control c in ctrls)
				{
					if (c is ITranslatable) list.Add(c as Control);
				}
			}

			foreach (System.Windows.Forms.Control childControl in ctrl.Controls)
			{
				if (childControl is ITranslatable && (childControl as ITranslatable).Translatable) FindControls(childControl as Control, ref list, findStr);
			}
		}

        /// <summary>
        /// Always starts from the form itself and returns an empty array when nothing matches.
        /// </summary>
        private Control[] SearchForControls(string findStr)
		{
			List<Control> list = new List<Control>();
				
			FindControls(this, ref list, findStr);

			return list.ToArray();
		}
        /// <summary>
        /// Get all children controls for descend reference.
        /// </summary>
        /// <param name="ctrl">Parent control</param>
        /// <param name="list">The list by reference where to build it.</param>
        private void GetControls(Control ctrl, ref List<Control> list, bool addControls)
        {
            // Adds only direct children that implement ITranslatable, never ctrl itself, so the
            // form is not collected.
            if (addControls == true)
            {
                foreach (System.Windows.Forms.Control childControl in ctrl.Controls)
                    if (childControl is ITranslatable) list.Add(childControl);
            }

            // Recurses into every child whether or not it is translatable, unlike FindControls,
            // and always passes true, so each ITranslatable descendant at any depth is added
            // exactly once.
            foreach (System.Windows.Forms.Control childControl in ctrl.Controls)
                GetControls(childControl, ref list, true);
        }
        /// <summary>
        /// Get all children controls for descend reference.
        /// </summary>
        /// <returns></returns>
        private Control[] GetAllControls()
        {
            List<Control> list;
            list = new List<Control>();
            GetControls(this, ref list, true);

            return list.ToArray();
        }
        
        /// <summary>
        /// base.OnLoad runs first, so Load event handlers run before translation, and any texts
        /// they set on mapped controls are overwritten by the map.
        /// </summary>
        protected override void OnLoad(EventArgs e)
		{
			IXPathNavigable xPathNavigable;
			
			base.OnLoad (e);

			// Only an XmlNode result triggers translation; any other result, including null, skips
			// straight to the optional map writing.
			xPathNavigable = Re6Cache.Current.GetMapConfiguration(this.Name);

			if (xPathNavigable is XmlNode)
			{
				//
				// Recupero le dictionary per i Controlli //
				Dictionary<string, string>	formCodeTranslatorLabel;
				Dictionary<string, string>	formCodeTranslatorTextBox;
				Dictionary<string, string>	formCodeTranslatorMaskedTextBox;
				Dictionary<string, string>	formCodeDataGridView;
				Dictionary<string, string>	formCodeTranslatorRadioButton;
				Dictionary<string, string>	formCodeTranslatorBtn;
				Dictionary<string, string>	formCodeTranslatorGroupBox;
				Dictionary<string, string>	formCodeTranslatorCheckBox;
				Dictionary<string, string>	formCodeTranslatorMenuStrip;
				Dictionary<string, string>	formCodeTranslatorSeparator;
				Dictionary<string, string>	formCodeTranslatorComboBox;
				Dictionary<string, string>	formCodeTranslatorTabPage;
				Dictionary<string, string>	formCodeTranslatorTabControl;

				// Each dictionary holds the entries of one control type. Keys are control names,
				// or "control.sub" for grid columns, menu items and combo indices, in the same
				// form that GetComponentParameterized produces.
				formCodeTranslatorLabel = Re6Cache.Current.CreateTypeDictionary(xPathNavigable as System.Xml.XmlNode, "System.Windows.Forms.Label", this.Name);
				formCodeTranslatorTextBox = Re6Cache.Current.CreateTypeDictionary(xPathNavigable as System.Xml.XmlNode, "System.Windows.Forms.TextBox", this.Name);
				formCodeTranslatorMaskedTextBox = Re6Cache.Current.CreateTypeDictionary(xPathNavigable as System.Xml.XmlNode, "System.Windows.Forms.MaskedTextBox", this.Name);
				formCodeDataGridView = Re6Cache.Current.CreateTypeDictionary(xPathNavigable as System.Xml.XmlNode, "System.Windows.Forms.DataGridView", this.Name);
				formCodeTranslatorRadioButton = Re6Cache.Current.CreateTypeDictionary(xPathNavigable as System.Xml.XmlNode, "System.Windows.Forms.RadioButton", this.Name);
				formCodeTranslatorBtn = Re6Cache.Current.CreateTypeDictionary(xPathNavigable as System.Xml.XmlNode, "System.Windows.Forms.Button", this.Name);
				formCodeTranslatorGroupBox = Re6Cache.Current.CreateTypeDictionary(xPathNavigable as System.Xml.XmlNode, "System.Windows.Forms.GroupBox", this.Name);
				formCodeTranslatorCheckBox = Re6Cache.Current.CreateTypeDictionary(xPathNavigable as System.Xml.XmlNode, "System.Windows.Forms.CheckBox", this.Name);
				formCodeTranslatorMenuStrip = Re6Cache.Current.CreateTypeDictionary(xPathNavigable as System.Xml.XmlNode, "System.Windows.Forms.MenuStrip", this.Name);
				formCodeTranslatorSeparator = Re6Cache.Current.CreateTypeDictionary(xPathNavigable as System.Xml.XmlNode, "System.Windows.Forms.Separator", this.Name);
				formCodeTranslatorComboBox = Re6Cache.Current.CreateTypeDictionary(xPathNavigable as System.Xml.XmlNode, "System.Windows.Forms.ComboBox", this.Name);
				formCodeTranslatorTabPage = Re6Cache.Current.CreateTypeDictionary(xPathNavigable as System.Xml.XmlNode, "System.Windows.Forms.TabPage", this.Name);
				formCodeTranslatorTabControl = Re6Cache.Current.CreateTypeDictionary(xPathNavigable as System.Xml.XmlNode, "System.Windows.Forms.TabControl", this.Name);
				//
				// Bind del testo delle propretia con i controlli //
				InitializeComponentParameterized(formCodeTranslatorLabel, "System.Windows.Forms.Label");
				InitializeComponentParameterized(formCodeTranslatorTextBox, "System.Windows.Forms.TextBox");
				InitializeComponentParameterized(formCodeTranslatorMaskedTextBox, "System.Windows.Forms.MaskedTextBox");
				InitializeComponentParameterized(formCodeDataGridView, "System.Windows.Forms.DataGridView");
				InitializeComponentParameterized(formCodeTranslatorRadioButton, "System.Windows.Forms.RadioButton");
				InitializeComponentParameterized(formCodeTranslatorBtn, "System.Windows.Forms.Button");
				InitializeComponentParameterized(formCodeTranslatorGroupBox, "System.Windows.Forms.GroupBox");
				InitializeComponentParameterized(formCodeTranslatorCheckBox, "System.Windows.Forms.CheckBox");
				InitializeComponentParameterized(formCodeTranslatorMenuStrip, "System.Windows.Forms.MenuStrip");
				InitializeComponentParameterized(formCodeTranslatorSeparator, "System.Windows.Forms.Separator");
				InitializeComponentParameterized(formCodeTranslatorComboBox, "System.Windows.Forms.ComboBox");
				InitializeComponentParameterized(formCodeTranslatorTabPage, "System.Windows.Forms.TabPage");
				InitializeComponentParameterized(formCodeTranslatorTabControl, "System.Windows.Forms.TabControl");
				
				// An empty or missing title leaves the designer's form Text unchanged.
				InitializeTitle(Re6Cache.Current.GetTitleElement(xPathNavigable as System.Xml.XmlNode)); 
			}

			// Runs whether or not a map was found.
			if (ApplicationSwitch.DO_WRITE_MAP_XML)
				WrteMapXml();
		}

		protected void InitializeTitle(string title)
		{
			if (!String.IsNullOrEmpty(title))
			{
				this.Text = title;
			}
		}

		/// <summary>
		/// For each key, finds the controls with that name and sets the text that fits controlType.
		/// A dotted key splits into the control name and a sub-item name, and any pieces after the
		/// second are ignored. Example: "grid1.colName" targets column "colName" of the control
		/// "grid1", and "a.b.c" is treated as "a" and "b".
		/// </summary>
		protected void InitializeComponentParameterized(Dictionary<string, string> list, string controlType)
		{
			Control[]		cc;
			string			subItemsName;

			// A null or empty dictionary changes nothing.
			if (list !=null && list.Count >0 )
			{
				foreach (string key in list.Keys)
				{
					string controlName = key;
					subItemsName = null;

					if (key.Contains("."))
					{
						string[] splitValue = key.Split(new char[]{'.'});

						controlName = splitValue[0];
						subItemsName = splitValue[1];
					}
					// Each key triggers a full search of the control tree.
					cc = SearchForControls(controlName);
					if (cc is Control[] && cc.Length > 0)
					{
						for (int i = 0; i < cc.Length; i++)
						{
							// An exception while applying one entry to one control is swallowed,
							// and the loop moves on to the next control.
							try
							{
								// Most cases test with "is", so a control derived from the named
								// type also receives the text if its name matches.
								switch (controlType)
								{
									case "System.Windows.Forms.Label" : 
										if (cc[i] is Label)
											(cc[i] as Label).Text = list[key];
									break;
									case "System.Windows.Forms.TextBox" : 
										if (cc[i] is TextBox)
											(cc[i] as TextBox).Text = list[key];
									break;
									case "System.Windows.Forms.MaskedTextBox" : 
										if (cc[i] is MaskedTextBox)
											(cc[i] as MaskedTextBox).Text = list[key];
									break;
									// Grid keys need a column part; a bare grid name is ignored.
									case "System.Windows.Forms.DataGridView" : 
										if (cc[i] is DataGridView && !String.IsNullOrEmpty(subItemsName))
											(cc[i] as DataGridView).Columns[subItemsName].HeaderText= list[key];
									break;
									case "System.Windows.Forms.RadioButton" : 
										if (cc[i] is RadioButton)
											(cc[i] as RadioButton).Text = list[key];
									break;
									case "System.Windows.Forms.TabPage" : 
										if (cc[i] is TabPage)
											(cc[i] as TabPage).Text = list[key];
									break;
									case "System.Windows.Forms.TabControl" : 
										if (cc[i] is TabControl)
											(cc[i] as TabControl).Text = list[key];
									break;
									case "System.Windows.Forms.GroupBox" : 
										if (cc[i] is GroupBox)
											(cc[i] as GroupBox).Text = list[key];
									break;
									case "System.Windows.Forms.CheckBox" : 
										if (cc[i] is CheckBox)
											(cc[i] as CheckBox).Text = list[key];
									break;
									case "System.Windows.Forms.Button" : 
										if (cc[i] is Button)
											(cc[i] as Button).Text = list[key];
									break;
									// Requires the exact type BaseMenuStrip and a dotted key. The
									// whole dictionary, not just this key, is passed to
									// TraslateSubMenu, so with keys "menu.file" and "menu.edit"
									// both items are relabelled once for each key.
									case "System.Windows.Forms.MenuStrip" : 
										if (cc[i].GetType() == typeof(BaseMenuStrip) && !String.IsNullOrEmpty(subItemsName))
										{
											MenuStrip menu = cc[i] as MenuStrip;
											menu.Text = list[key];
										
											if (menu.Items.Count>0)
												TraslateSubMenu(menu.Items, list);
										}
									break;
									// Requires the exact type BaseComboBox. The sub-item must
									// parse as an index inside Items, so "combo1.2" replaces the
									// third item, while a non-numeric or out-of-range suffix
									// leaves the list unchanged.
									case "System.Windows.Forms.ComboBox" : 
									if (cc[i].GetType() == typeof(BaseComboBox))
										if (!String.IsNullOrEmpty(subItemsName))
										{
											int itemIndex = -1;
											try
											{
												itemIndex = int.Parse(subItemsName);
											}
											catch
											{
											}
											if (itemIndex >= 0 && itemIndex < (cc[i] as ComboBox).Items.Count)
												(cc[i] as ComboBox).Items[itemIndex] = list[key];
										}
									break;
								}
									
							}
							catch (Exception)
							{
							}
						}
					}
				}
			}
		}
		/// <summary>
		/// For every key, takes the text after the first dot and searches the item collection at
		/// every depth for items with that Name, setting their Text to the key's value. It then
		/// repeats the search inside each found item's drop-down with the same dictionary.
		/// </summary>
		private void TraslateSubMenu(System.Windows.Forms.ToolStripItemCollection toolMenus,Dictionary<string, string> list)
		{		
			foreach (var key in list.Keys)
			{
				Object t = toolMenus.Find(key.Split(new char[]{'.'})[1], true);
				
				if (t is ToolStripItem[] && (t as ToolStripItem[]).Length>0)
				{
					for (int i = 0; i < (t as ToolStripItem[]).Length; i++)
					{
						(t as ToolStripItem[])[i].Text = list[key];
						if ((((t as ToolStripItem[])[i] as ToolStripMenuItem)).DropDownItems.Count>0)
							TraslateSubMenu((((t as ToolStripItem[])[i] as ToolStripMenuItem)).DropDownItems, list);
					}
				}
			}
		}
		/// <summary>
		/// Questa funzione permette di creare la mappa del form del file map\Form1.xml
		/// per rendere la mappa operativa bisooga lasciare attiva la variabile globale 
		/// ApplicationSwitch.DO_WRITE_MAP_XML;
		/// </summary>
		private void WrteMapXml()
		{
			// Both the type order and the array index tie each dictionary to its type name,
			// because WriteMapConfiguration receives the two arrays in parallel.
			string[]		controlTypes;
			Dictionary<string,string>[]	dictionaryParameterized;

			List<string>	tags2 = new List<string>();
		
			tags2.Add("System.Windows.Forms.Label");
			tags2.Add("System.Windows.Forms.TextBox");
			tags2.Add("System.Windows.Forms.MaskedTextBox");
			tags2.Add("System.Windows.Forms.DataGridView");
			tags2.Add("System.Windows.Forms.RadioButton");
			tags2.Add("System.Windows.Forms.Button");
			tags2.Add("System.Windows.Forms.GroupBox");
			tags2.Add("System.Windows.Forms.CheckBox");
			tags2.Add("System.Windows.Forms.MenuStrip");
			tags2.Add("System.Windows.Forms.Separator");
			tags2.Add("System.Windows.Forms.ComboBox");
			tags2.Add("System.Windows.Forms.TabPage");
			tags2.Add("System.Windows.Forms.TabControl");

			controlTypes = tags2.ToArray();
			dictionaryParameterized = new Dictionary<string, string>[controlTypes.Length];
			// Collected once and reused for every type, so each type scans the same set of
			// ITranslatable controls.
			Control[] reccontrols = GetAllControls();
			for (int i = 0; i < controlTypes.Length; i++)
			{
				dictionaryParameterized[i] = GetComponentParameterized(controlTypes[i], reccontrols);
			}
			
			// Resource strings for the current UI culture are written into the map alongside the
			// control texts.
			Dictionary<string, string> formName = GetAllResourcesStrings();
			// Relative path map\<form Name>.xml; the same Name is the one OnLoad uses to fetch the
			// map.
			string mapFileName = "map\\" + this.Name + ".xml";
			Re6Cache.Current.WriteMapConfiguration(mapFileName, this.Name, this.Text, controlTypes, dictionaryParameterized, formName);

		}
		/// <summary>
		/// Reads the resource set named by APP_RESOURCE_STRING for the current UI culture. The set
		/// is created if not yet loaded, and lookup falls back to parent cultures. Entries whose
		/// key or value is not a string fail the cast and are skipped, so only string resources are
		/// returned.
		/// </summary>
		protected Dictionary<string, string> GetAllResourcesStrings()
		{
			Dictionary<string, string>	formCodeTranslator;
			ResourceSet resourceSet;

			formCodeTranslator = new Dictionary<string, string>();

			System.Resources.ResourceManager Manager = new System.Resources.ResourceManager(APP_RESOURCE_STRING, resourcesType.Assembly);
			
			// Recupero gli elementi da analizzzare.
			resourceSet = Manager.GetResourceSet(System.Globalization.CultureInfo.CurrentUICulture, true, true);

			// recupero gli elementi
		    foreach (DictionaryEntry dictionaryEntry in resourceSet)
			{
			    try
			    {
			        string key;
			 		string val;
			    	key = (string)dictionaryEntry.Key;
			    	val = (string)dictionaryEntry.Value;
			    	formCodeTranslator.Add(key, val);
			    }
				catch (Exception)
				{
				}
			}

	        return formCodeTranslator;
		}

		/// <summary>
		/// Builds name-to-current-text pairs for one type from the given controls. A failure on one
		/// control is caught, and that control is skipped. Example: two Labels both named "label1"
		/// in different containers give one entry; the second Add throws and is ignored. For grids,
		/// columns added before a failing column are kept.
		/// </summary>
		protected Dictionary<string, string> GetComponentParameterized(string controlType, Control[] controlArray)
		{
			Dictionary<string, string>	formCodeTranslator;
			string			key;

			formCodeTranslator = new Dictionary<string, string>();

			foreach (Control field in controlArray)
			{
				try
				{
					key = field.Name;
					switch(controlType)
					{
						case "System.Windows.Forms.Label" : 
							if (field is System.Windows.Forms.Label)
								formCodeTranslator.Add(key, (field as Label).Text);
						break;
						case "System.Windows.Forms.TextBox" : 
							if (field is System.Windows.Forms.TextBox)
								formCodeTranslator.Add(key, (field as TextBox).Text);
						break;
						case "System.Windows.Forms.MaskedTextBox" : 
							if (field is System.Windows.Forms.MaskedTextBox)
								formCodeTranslator.Add(key, (field as MaskedTextBox).Text);
						break;
						case "System.Windows.Forms.DataGridView" : 
							if (field is System.Windows.Forms.DataGridView)
							{
								DataGridView grid = field as DataGridView;
								for (int i = 0 ; i < grid.Columns.Count ; i++)
								{
									string columnName = key + "." + grid.Columns[i].Name;
									formCodeTranslator.Add(columnName, grid.Columns[i].HeaderText);
								}
							}
						break;
						case "System.Windows.Forms.RadioButton" : 
							if (field is RadioButton)
								formCodeTranslator.Add(key, (field as RadioButton).Text);
						break;
						case "System.Windows.Forms.TabPage" : 
							if (field is System.Windows.Forms.TabPage)
								formCodeTranslator.Add(key, (field as TabPage).Text);
						break;
						case "System.Windows.Forms.TabControl" : 
							if (field is System.Windows.Forms.TabControl)
								formCodeTranslator.Add(key, (field as TabControl).Text);
						break;
						case "System.Windows.Forms.Button" : 
							if (field is System.Windows.Forms.Button)
								formCodeTranslator.Add(key, (field as Button).Text);
						break;
						case "System.Windows.Forms.GroupBox" : 
							if (field is System.Windows.Forms.GroupBox)
								formCodeTranslator.Add(key, (field as GroupBox).Text);
						break;
						case "System.Windows.Forms.CheckBox" : 
							if (field is System.Windows.Forms.CheckBox)
								formCodeTranslator.Add(key, (field as CheckBox).Text);
						break;
						case "System.Windows.Forms.MenuStrip" : 
							// Only items are recorded, keyed by strip name and item name; the
							// strip's own Text is not stored.
							if (field.GetType() == typeof(BaseMenuStrip))
							{
								MenuStrip menu = (field as MenuStrip);
								if (menu.Items.Count>0)
									ListSubMenu(menu.Name, menu.Items, ref formCodeTranslator);
							}
						break;
						case "System.Windows.Forms.ComboBox" : 
							// Recorded for any ComboBox, as "combo.0", "combo.1" and so on with
							// each item's ToString(), though on load only exact BaseComboBox items
							// are replaced.
							if (field is System.Windows.Forms.ComboBox)
								for (int i = 0 ; i < (field as ComboBox).Items.Count ; i++)
								{
									string valueNumber = key + "." + i.ToString();
									formCodeTranslator.Add(valueNumber, (field as ComboBox).Items[i].ToString());
								}
						break;
					}
				}
				catch (Exception)
				{
				}
				
			}
			return formCodeTranslator;
		}

		/// <summary>
		/// Records each menu item as "baseName.sub", where sub is the item's Name after its first
		/// dot, or the whole Name if it has none. Example: an item named "file.open" on
		/// "menuStrip1" gives "menuStrip1.open". Nested items keep the strip's name as baseName, so
		/// keys stay two-part at every depth, which matches TraslateSubMenu's deep search by the
		/// part after the dot.
		/// </summary>
		private void ListSubMenu(string baseName, System.Windows.Forms.ToolStripItemCollection toolMenus, ref Dictionary<string, string> list)
		{		
			foreach (ToolStripItem t in toolMenus)
			{
				string subName;
				subName = t.Name.Substring(t.Name.IndexOf(".") + 1);
				// Only ToolStripMenuItem entries are recorded; separators and other item kinds are
				// skipped along with anything below them.
				if (t is ToolStripMenuItem)
				{
					string subBaseName;
					subBaseName = baseName + "." + subName;
					// A repeated key throws here; the exception reaches
					// GetComponentParameterized's catch, and the rest of that strip's items go
					// unrecorded.
					list.Add(subBaseName, t.Text);
					if ((t as ToolStripMenuItem).DropDownItems.Count>0)
						ListSubMenu(baseName, (t as ToolStripMenuItem).DropDownItems, ref list);
				}
			}
		}
		#endregion
		/// <summary>
		/// Pulire le risorse in uso.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Only baseComponents is released here; base.Dispose is called on both paths.
			if( disposing )
			{
				if(baseComponents != null)
				{
					baseComponents.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Codice generato da Progettazione Windows Form
		/// <summary>
		/// Metodo necessario per il supporto della finestra di progettazione. Non modificare
		/// il contenuto del metodo con l'editor di codice.
		/// </summary>
		private void InitializeComponent()
		{
			this.baseComponents = new System.ComponentModel.Container();
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Text = "Base Form";
		}
		#endregion
	}
}
