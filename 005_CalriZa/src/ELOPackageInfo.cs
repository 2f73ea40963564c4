using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace CalriZa
{
    /// <summary>
    /// package info
    /// </summary>
    public class ELOPackageInfo
    {
        #region Parameter

        /// <summary>
        /// get/set name
        /// </summary>
        public String Name { get; set; }
        
        /// <summary>
        /// get/set namespace
        /// </summary>
        public String Namespace { get; set; }

        /// <summary>
        /// get/set vendor
        /// </summary>
        public String VendorName { get; set; }

        /// <summary>
        /// get/set description
        /// </summary>
        public String Description { get; set; }

        /// <summary>
        /// doc masks
        /// </summary>
        public List<ELODocMaskRef> DocMasks { get; set; } = new List<ELODocMaskRef>();

        #endregion
    }
     
    /// <summary>
    /// Doc mask ref in a package
    /// </summary>
    public class ELODocMaskRef
    {
        #region Parameter

        /// <summary>
        /// get/set id
        /// </summary>
        public String Id { get; set; }
        
        /// <summary>
        /// get/set name
        /// </summary>
        public String ClassName { get; set; }

        #endregion
    }
}
