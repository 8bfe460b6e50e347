/*
 * Builds DevExpress SuperToolTip objects from a title key and one or more item keys, optionally
 * translating each key through MultiLang.Text. Every overload ends in the list-based Create at the
 * bottom, filling in null images, -1 image indexes, an empty title or translate = true where the
 * caller gives none. A non-empty title becomes one title item, and all item keys together become a
 * single text item.
 */
using Lanbevel.MultiLanguage;
using DevExpress.Utils;
using System.Collections.Generic;
using System.Text;

namespace Lanbevel.Communication.CommunicationCCT
{
    public static class SuperTip
    {
        public static SuperToolTip Create(string itemKey)
        {
            // Passing string.Empty as the title key gives no title item, and translate defaults to
            // true through the five-argument overload.
            return Create(null, -1, string.Empty, -1, itemKey);
        }

        public static SuperToolTip Create(string itemKey, bool translate)
        {
            return Create(null, -1, string.Empty, -1, itemKey, translate); 
        }

        public static SuperToolTip Create(string titleKey, string itemKey)
        {
            return Create(titleKey, itemKey, true);
        }

        public static SuperToolTip Create(string titleKey, string itemKey, bool translate)
        {
            return Create(null, -1, titleKey, -1, itemKey, translate);
        }

        public static SuperToolTip Create(ImageCollection images, int titleImageIndex, string titleKey, int itemImageIndex, string itemKey)
        {
            return Create(images, titleImageIndex, titleKey, itemImageIndex, itemKey, true);
        }

        public static SuperToolTip Create(ImageCollection images, int titleImageIndex, string titleKey, int itemImageIndex, string itemKey, bool translate)
        {
            List<string> itemKeys = new List<string>();
            // A null or empty key leaves the list empty, so the tooltip then has no text item and
            // may have no items at all.
            if (!string.IsNullOrEmpty(itemKey))
            {
                itemKeys.Add(itemKey);
            }
            return Create(images, titleImageIndex, titleKey, itemImageIndex, itemKeys, translate);
        }

        public static SuperToolTip Create(ImageCollection images, int titleImageIndex, string titleKey, int itemImageIndex, List<string> itemKeys)
        {
            return Create(images, titleImageIndex, titleKey, itemImageIndex, itemKeys, true);
        }

        public static SuperToolTip Create(ImageCollection images, int titleImageIndex, string titleKey, int itemImageIndex, List<string> itemKeys, bool translate)
        {
            SuperToolTip toolTip = new SuperToolTip();

            if (!string.IsNullOrEmpty(titleKey))
            {
                ToolTipTitleItem title = new ToolTipTitleItem();
                if (translate)
                {
                    title.Text = MultiLang.Text(titleKey);
                }
                else
                {
                    title.Text = titleKey;
                }
                // Without an image collection the index arguments are ignored, which is why the
                // shorter overloads can pass -1.
                if (images != null)
                {
                    title.ImageIndex = titleImageIndex;
                    title.Images = images;
                }
                toolTip.Items.Add(title);
            }

            if (itemKeys != null && itemKeys.Count > 0)
            {
                StringBuilder strb = new StringBuilder();
                ToolTipItem item = new ToolTipItem();
                // All keys go into one ToolTipItem; for keys A and B the text is the translation
                // of A, a CRLF, then the translation of B.
                foreach (string itemKey in itemKeys)
                {
                    // The separator goes only before the second and later keys, so the text has no
                    // leading or trailing line break.
                    if (strb.Length > 0)
                    {
                        strb.Append("\r\n");
                    }
                    if (translate)
                    {
                        strb.Append(MultiLang.Text(itemKey));
                    }
                    else
                    {
                        strb.Append(itemKey);
                    }
                }
                item.Text = strb.ToString();
                if (images != null)
                {
                    item.ImageIndex = itemImageIndex;
                    item.Images = images;
                }
                toolTip.Items.Add(item);
            }


            return toolTip;
        }
    }
}
