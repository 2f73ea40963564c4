/*
 * Reads an existing repository object and its map fields over the index server connection, then
 * writes a PowerShell script that recreates the object. ProcessRecord fills one StringBuilder in a
 * fixed order: preferences and an optional connection opening, three collection variables, scalar
 * values, one $objKeys entry per index field, one $mapKeys entry per map item, target paths, the
 * create command, the map command, a workflow block and an optional close. Each value placed
 * inside a double-quoted literal first goes through escapePowerShellString. Binary map values
 * become byte array literals built by getByteArray. The script is saved as UTF-8 to Path, which
 * gets a file name added when it does not end in .ps1.
 */
using JalteTia.IndexServer;
using Belveza.Parsers.Expressions;
using System;
using System.Collections.Generic;
using System.Management.Automation;
using System.Text;

namespace CalriZa
{
    [Cmdlet("Build", "ELOObjectScript")]
    [CmdletDescription("Builds script for an existing ELO object")]
    public class BuildELOObjectScriptCmd : IXCmdlet
    {
        [Parameter(Mandatory=true, HelpMessage = "Object id to create the script for")]
        public string ObjectID { get; set; }

        [Parameter(Mandatory = true, HelpMessage = "Export path for the PowerShell script")]
        public string Path { get; set; }

        [Parameter(Mandatory = false, HelpMessage = "Exports a container (example: business solution invoice)")]
        public SwitchParameter Container { get; set; }

        [Parameter(Mandatory = false, HelpMessage = "Opens connection to the ELO archive")]
        public SwitchParameter OpenConnection { get; set; }

        [Parameter(Mandatory = false, HelpMessage = "Enable verbose output")]
        public SwitchParameter EnableVerbose { get; set; }

        /// <summary>
        /// Makes a string fit inside a double-quoted PowerShell literal. Backticks must be doubled
        /// first, or the backticks added before quotes and dollar signs would be doubled as well.
        /// For example, a"$b becomes a`"`$b. Callers must pass a non-null string, which is why the
        /// memo value below falls back to an empty string.
        /// </summary>
        private string escapePowerShellString(string str)
        {
            // escape PowerShell string
            str = str.Replace("`", "``");    // escape backtick
            str = str.Replace("\"", "`\"");  // escape double quote
            str = str.Replace("$", "`$");    // escape variable expansion
            return str;
        }

        private string getByteArray(FileData fd)
        {
            // Uses the in-memory bytes when present; otherwise it allocates a buffer of the
            // stream's Length and fills it from the stream.
            byte[] data = fd.data;
            if(data == null)
            {
                data = new byte[fd.stream.Length];
                fd.stream.Read(data, 0, data.Length);
            }
            return getByteArray(data);
        }

        private string getByteArray(byte[] data)
        {
            // Produces a PowerShell array literal cast to byte[]: bytes {1,2,3} give [byte[]]
            // @(1,2,3), and an empty array gives [byte[]] @().
            StringBuilder sb = new StringBuilder();
            sb.Append("[byte[]] @(");

            for (int i = 0; i < data.Length; i++)
            {
                bool isLast = (i + 1) == data.Length;
                sb.Append(data[i].ToString());
                if (!isLast) { sb.Append(","); }
                if (isLast && (i % 30) == 0)
                {
                    sb.Append("`\r\n");
                }
            }

            return sb.Append(")").ToString();
        }

        private bool isPowerShellVariable(string expr)
        {
            if (expr.StartsWith("$")) return true;
            return false;
        }

        private string buildParseExpression(string expr)
        {
            string rVal = expr;
            if (!string.IsNullOrEmpty(expr))
            {
                if (ExpressionParser.IsExpression(expr))
                {
                    return "Parse-ELOExpresison -Expression \"\"";
                }
            }
            return rVal;
        }

        protected override void ProcessRecord()
        {
            base.ProcessRecord();

            // get the object
            Sord sord = Connection.IXConnection.Ix.checkoutSord(ObjectID, SordC.mbAll, LockC.NO);
            StringBuilder script = new StringBuilder();

            
            // With Stop, any error in the generated script ends it. A failing Create-ELOPath
            // therefore stops the script before Set-ELOObjectKey runs.
            script.AppendLine("$ErrorActionPreference='Stop'");

            // set verbose preference
            if (EnableVerbose.ToBool())
            {
                script.AppendLine("$VerbosePreference='Continue'");
            }

            // open connection to ELO
            if (OpenConnection.ToBool())
            {
                // open connection to ELO
                script.AppendLine("# opens connection to the ELO archive");
                script.AppendLine("Open-ELOConnection");
            }

            // $targetIds collects one parent id per reference path. The two hashtables are later
            // passed to Set-ELOObjectKey, Set-ELOMapKeys and Get-ELOExpression.
            script.AppendLine("$targetIds = New-Object System.Collections.ArrayList");
            script.AppendLine("$objKeys = New-Object System.Collections.Hashtable");
            script.AppendLine("$mapKeys = New-Object System.Collections.Hashtable");

            // build variables from sord (objekt id, name)
            script.AppendLine("$maskId = \"" + escapePowerShellString(sord.maskName) + "\"");
            script.AppendLine("$shortName = \"" + escapePowerShellString(sord.name) + "\"");
            // The description may be null, so it falls back to an empty string before escaping.
            // The mask name and short name are escaped as they are.
            script.AppendLine("$memoText = \"" + escapePowerShellString(sord.desc ?? string.Empty) + "\"");

            // build object keys
            foreach (ObjKey ok in sord.objKeys)
            {
                // Each index field becomes one $objKeys entry. Data {"A","B"} gives @("A","B"),
                // while null or empty data gives an empty string literal.
                List<string> lines = new List<string>();

                string val = string.Empty;
                if (ok.data != null && ok.data.Length > 0)
                {
                    foreach (string item in ok.data)
                    {
                        lines.Add("\"" + escapePowerShellString(item) + "\"");
                    }
                    val = "@(" + string.Join(",", lines.ToArray()) + ")";
                }
                else
                {
                    val = "\"\"";
                }

                script.AppendLine("$objKeys.Add(\"" + escapePowerShellString(ok.name) + "\", " + val + ") | Out-Null");
            }

            // build map fields
            MapData map = ((IXServicePortIFAuth)this.Connection.IXConnection.Ix).checkoutMap("objekte", sord.id.ToString(), null, LockC.NO);
            // The map is read from the "objekte" domain by object id. A null item set is replaced
            // by an empty dictionary, so both the loop and the Count check before Set-ELOMapKeys
            // work.
            if (map.mapItems == null)
                map.mapItems = new Dictionary<string, MapValue>();
            foreach (KeyValuePair<string, MapValue> kvp in map.mapItems)
            {
                string rowName = kvp.Key;
                MapValue val = kvp.Value;

                // Blob values are written as byte array literals. Every other item uses its
                // escaped string value.
                if(val.blobValue != null)
                {
                    script.AppendLine("$mapKeys.Add(\"" + escapePowerShellString(rowName) + "\", " + getByteArray(val.blobValue) + ") | Out-Null");
                }
                else
                {
                    script.AppendLine("$mapKeys.Add(\"" + escapePowerShellString(rowName) + "\", \"" + escapePowerShellString(val.value) + "\") | Out-Null");
                }
            }

            // build commands to create an archive path or rootpath description
            script.AppendLine("");
            script.AppendLine("# commands to create the archive paths (or add root = 1)");
            // Each reference path adds one parent id. An empty path stands for the root and adds
            // 1; any other path adds the id that Create-ELOPath returns. Out-Null drops the index
            // that ArrayList.Add returns.
            foreach (ArcPath path in sord.refPaths)
            {
                if (path.path.Length == 0)
                    script.AppendLine("$targetIds.Add(1) | Out-Null");
                else
                    script.AppendLine("$targetIds.Add((Create-ELOPath -ArcPath \"" + escapePowerShellString(path.pathAsString) + "\")) | Out-Null");
            }

            script.AppendLine("");
            // With no reference paths, the parent id is '0'. Otherwise only the first collected id
            // becomes the parent, so any further paths are created but not used as the parent
            // here.
            if (sord.refPaths.Length == 0)
            {   // object is in CHAOS!
                script.AppendLine("# object will be transported to CHAOS!");
                script.AppendLine("$targetId = '0'");
            } else
            {
                script.AppendLine("# object will be transported to new or existing archive path");
                script.AppendLine("$targetId = $targetIds[0]");
            }

            // build object
            script.AppendLine("");
            script.AppendLine("# command to create the object");
            // sord.type and sord.kind are inserted unquoted, as the object type and color numbers.
            script.AppendLine("$newObjectId = (Set-ELOObjectKey -NewObject -MaskId $maskId -ParentId $targetId -ShortName $shortName -ObjectType " + 
                sord.type + " -MetaData $objKeys -Memo $memoText -Color " + sord.kind + ")");

            // build map values?
            string commentSymbol = string.Empty;
            // When there are no map items, the Set-ELOMapKeys line is still written but commented
            // out, so it can be enabled by hand.
            if(map.mapItems.Count == 0)
                commentSymbol = "# ";
            script.AppendLine("");
            script.AppendLine("# command to set the map fields");
            script.AppendLine("" + commentSymbol + "Set-ELOMapKeys -TargetId $newObjectId -KeyTable $mapKeys -KnownDomain Object");

            // build filename 
            this.Path = GetUnresolvedProviderPathFromPSPath(this.Path);
            // The path is first resolved against the current PowerShell location; it does not have
            // to exist. A path not ending in .ps1 (compared in lower case) is treated as a folder,
            // and a file named ObjectScript- plus the object GUID plus .ps1 is placed in it.
            if (!this.Path.ToLower().EndsWith(".ps1"))
            {
                this.Path = System.IO.Path.Combine(this.Path, "ObjectScript-" + sord.guid + ".ps1");
            }

            script.AppendLine("");
            script.AppendLine("# start the workflow if WorkflowTemplateName/WorkflowInstanceName have been set");
            script.AppendLine("# both can be an expression like Concat('Invoice ', {Sord.name}, ' ', [INVOICE_NUMBER]) ");
            // The generated block evaluates the workflow names into $wfInstName and $wfTemplName
            // only when both $WorkflowTemplateName and $WorkflowInstanceName exist in the running
            // session.
            script.AppendLine("if((Test-Path Variable:\\WorkflowTemplateName) -and (Test-Path Variable:\\WorkflowInstanceName)) {");
            script.AppendLine("	$wfInstName = (Get-ELOExpression -Expression $WorkflowInstanceName -ObjectKeys $objKeys -MapKeys $mapKeys)");
            script.AppendLine("	$wfTemplName = (Get-ELOExpression -Expression $WorkflowTemplateName -ObjectKeys $objKeys -MapKeys $mapKeys)");
            script.AppendLine("}");

            // close connection to ELO
            if (OpenConnection.ToBool())
            {
                script.AppendLine("# close connection to the ELO archive");
                script.AppendLine("Close-ELOConnection");
            }

            // export to file
            System.IO.File.WriteAllText(Path, script.ToString(), Encoding.UTF8);
        }
    }
}
