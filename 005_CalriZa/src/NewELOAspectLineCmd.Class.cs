/*
 * Builds one aspect line definition from the parameters and either writes it or appends it to a
 * list the caller passes in. ProcessRecord copies the text fields and switches onto a new
 * ELOAspectLine. It resolves relation mask ids to names through a temporary wrapper, decides the
 * line type and fills the language captions. The wrapper is disposed when the record is done, so
 * it serves only the mask lookup.
 */
using Belveza.Runtime.Wrappers.ELOIndexServerBS;
using Belveza.Runtime.Wrappers.ELOIndexServerBS.Objects;
using System;
using System.Collections;
using System.Management.Automation;
using JalteTia.IndexServer;

namespace CalriZa
{
    [Cmdlet(VerbsCommon.New, "ELOAspectLine")]
    [OutputType(typeof(ELOAspectLine))]
    public class NewELOAspectLineCmd : CalriZa.IXCmdlet
    {
        /// <summary>
        /// AllowEmptyString and AllowNull let callers bind "" or $null to these text parameters
        /// without a validation error.
        /// </summary>
        [AllowEmptyString]
        [AllowNull]
        [Parameter(Mandatory=false)]
        public string Comment
        {get;set;}

        [AllowEmptyString]
        [AllowNull]
        [Parameter(Mandatory=false)]
        public string CommentTranslationKey
        {get;set;}

        [AllowEmptyString]
        [AllowNull]
        [Parameter(Mandatory=false)]
        public String DefaultValue
        {get;set;}

        [AllowEmptyString]
        [AllowNull]
        [Parameter(Mandatory=false)]
        public String DisplayName
        {get;set;}

        [Parameter(Mandatory=false)]
        public string Key
        {get;set;}

        [AllowEmptyString]
        [AllowNull]
        [Parameter(Mandatory=false)]
        public string NameTranslationKey
        {get;set;}

        [Parameter(Mandatory=false)]
        public LineType? MaskLineType
        {get;set;}

        [Parameter(Mandatory=false)]
        public AspectLineType? AspectLineType
        {get;set;}

        [Parameter(Mandatory=false)]
        public SwitchParameter Translate
        {get;set;}

        [Parameter(Mandatory = false)]
        public SwitchParameter PostfixAsterix
        { get; set; }

        [Parameter(Mandatory = false)]
        public SwitchParameter PrefixAsterix
        { get; set; }

        

        [Parameter(Mandatory=false)]
        public Hashtable LanguageCaptions
        {get;set;}

        /// <summary>
        /// When this list is given, it receives the new line and nothing is written to the
        /// pipeline. This lets a script collect several lines over repeated calls.
        /// </summary>
        [Parameter(Mandatory=false)]
        public ArrayList Lines
        {get;set;}
        
        [Parameter(Mandatory=false)]
        public string KeywordListId
        {get;set;}

        [Parameter(Mandatory=false)]
        public string[] RelationMaskIds
        {get;set;}


        protected override void ProcessRecord()
        {
            base.ProcessRecord();
            using (var ix=this.Connection.CreateIXWrapper())
            {
                var al= new ELOAspectLine(null);
                al.DisplayName=this.DisplayName;
                al.Key=this.Key;
                al.DefaultValue=this.DefaultValue;
                al.Comment=this.Comment;
                al.CommentTranslationKey=this.CommentTranslationKey;
                al.NameTranslationKey=this.NameTranslationKey;
                al.Translate=this.Translate.ToBool();
                al.PostfixAsterix=this.PostfixAsterix.ToBool();
                al.PrefixAsterix=this.PrefixAsterix.ToBool();
                al.KeywordListId=this.KeywordListId;

                // The lookup only runs for a non-empty id array; otherwise the allowed masks stay
                // as the constructor left them.
                if (this.RelationMaskIds!=null && this.RelationMaskIds.Length>0)
                    al.AllowedMaskIdsForKeywordingRelation=ix.LookupMaskNames(this.RelationMaskIds);


                // AspectLineType takes precedence over MaskLineType, which is converted with
                // ELOTools.ConvertToAspectLineType. With neither given, the line type is TEXT.
                if (this.AspectLineType!=null)
                {
                    al.Type=this.AspectLineType.Value;
                }
                else if (this.MaskLineType!=null)
                {
                    al.Type=ELOTools.ConvertToAspectLineType(this.MaskLineType.Value);
                }
                else
                {
                    al.Type=Belveza.Runtime.Wrappers.ELOIndexServerBS.AspectLineType.TEXT;
                }

                if (this.LanguageCaptions !=null)
                {
                    foreach (DictionaryEntry entr in this.LanguageCaptions)
                    {
                        // Keys and values pass through Convert.ToString, so a table @{de='Name'}
                        // becomes the entry "de" with caption "Name".
                        al.LanguageCaptions[Convert.ToString(entr.Key)]=Convert.ToString(entr.Value);
                    }
                }

                if (this.Lines!=null)
                {
                    ArrayList targetList = this.Lines;
                    this.WriteVerbose("Appending aspect line "+al.Key+" to line list");
                    // The ArrayList is the caller's own object, so the added line is visible in
                    // the caller's variable after the cmdlet returns.
                    targetList.Add(al);                
                }
                else
                {
                    this.WriteObject(al);
                }
            }
              
        }
    }
}
