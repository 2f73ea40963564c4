/*
 * Describes a tab by its caption, a nullable close-button flag and a content object, and builds
 * tabs from a list of captions.
 */
using System.Collections.Generic;
using System.Linq;

namespace Belveza.Forms.Schema
{
    public class TabInfo
    {
        public string Caption { get; set; }
        public bool? ShowCloseButton { get; set; }
        public object Control { get; set; }

        public static TabInfo[] FromTabCaptions(string[] captions)
        {
            List<TabInfo> result = new List<TabInfo>();
            // Makes one tab per caption, in order, leaving ShowCloseButton and Control null; a
            // null array throws when Length is read.
            for (int i = 0; i < captions.Length; i++)

                result.Add(
                    new TabInfo
                    {
                        Caption = captions[i]
                    }
                   );

            return result.ToArray();
        }


    }
}
