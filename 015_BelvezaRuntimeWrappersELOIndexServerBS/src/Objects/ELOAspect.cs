/*
 * An aspect: a named set of fields (lines) that objects can carry besides the fields of their
 * mask, usually defined by a package. PELRIRIOWrapper.ReadAspect/WriteAspect keep the definitions
 * on the server.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Belveza.Runtime.Wrappers.ELOIndexServerBS.Objects
{
    public class ELOAspect
    {
        public ELOAspect(string name, ELOPackage package)
        {
            Name = name;
            Package = package;
        }

        public string Name { get; set; }
        public string DisplayName { get; set; }
        public string PackageName { get; set; }

        [JsonIgnore]
        public ELOPackage Package { get; set; }

        /// <summary>The package's name as stored with the definition.</summary>
        [JsonProperty("PackageId")]
        internal string PackageId
        {
            get { return Package?.Name; }
            set { Package = value == null ? null : new ELOPackage { Name = value }; }
        }

        /// <summary>Fields by key, in their order.</summary>
        public Dictionary<string, ELOAspectLine> Lines { get; } = new Dictionary<string, ELOAspectLine>(StringComparer.OrdinalIgnoreCase);

        /// <summary>Display names by language code.</summary>
        public Dictionary<string, string> LanguageCaptions { get; } = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public override string ToString()
        {
            return Name;
        }
    }

    public class ELOAspectLine
    {
        public ELOAspectLine(ELOAspect aspect)
        {
            Aspect = aspect;
        }

        [JsonIgnore]
        public ELOAspect Aspect { get; set; }

        public string Key { get; set; }
        public string DisplayName { get; set; }
        public AspectLineType Type { get; set; }
        public string DefaultValue { get; set; }
        public string Comment { get; set; }
        public string CommentTranslationKey { get; set; }
        public string NameTranslationKey { get; set; }
        public bool Translate { get; set; }
        public bool PrefixAsterix { get; set; }
        public bool PostfixAsterix { get; set; }
        public string KeywordListId { get; set; }
        public int[] AllowedMaskIdsForKeywordingRelation { get; set; }
        public Dictionary<string, string> LanguageCaptions { get; } = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public override string ToString()
        {
            return Key;
        }
    }
}
