/*
 * Holds a type label and a growing string array; single items are routed through AddItems, which
 * rebuilds the array by appending.
 */
using System.Collections.Generic;

namespace BeltaVan.Operations
{
    public class EnumDevicesInformations
    {
        string enumType;

        string[] items;

        public string EnumType
        {
            get
            {
                return (this.enumType);
            }
            set
            {
                this.enumType = value;
            }
        }

        public string[] Items
        {
            get
            {
                return (this.items);
            }
            set
            {
                this.items = value;
            }
        }

        public EnumDevicesInformations()
        {
            this.EnumType = BeltaVan.Multilang.BaseMenuStrip.DecryptString(3, null, 12, 244860341);
            // Starting empty lets AddItems append without a null check.
            this.Items = new string[0];
        }

        public void AddItem(string strItem)
        {
            // Null or empty strings are skipped here only; AddItems keeps empty or duplicate
            // entries.
            if (!string.IsNullOrEmpty(strItem))
            {
                this.AddItems(new string[]
                {
                strItem
                });
            }
        }

        public void AddItems(string[] strItemsArray)
        {
            // Copies the existing items, then the new ones, so order is kept: ["a"] plus ["b","c"]
            // gives ["a","b","c"].
            List<string> itemList = new List<string>();
            itemList.AddRange(this.Items);
            itemList.AddRange(strItemsArray);
            // A new array replaces the old one, and the old one is left unchanged.
            this.Items = itemList.ToArray();
        }
    }
}
