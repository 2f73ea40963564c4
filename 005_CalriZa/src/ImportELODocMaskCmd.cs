using JalteTia.IndexServer;
using System;
using System.Collections.Generic;
using System.Management.Automation;

namespace CalriZa;

/// <summary>
/// Command for importing ELO document mask.
/// </summary>
/// <seealso cref="CalriZa.ImportItemCmdlet" />
[Cmdlet(VerbsData.Import, "ELODocMask")]
[CmdletDescription("Import a document mask")]
public class ImportELODocMaskCmd : ImportItemCmdlet
{
    /// <summary>
    ///     Gets or sets a switch parameter indicating whether to create a new document mask.
    /// </summary>
    /// <remarks>
    ///     If this parameter is present, a new document mask will be created.
    /// </remarks>
    [Parameter(Mandatory = false)]
    public SwitchParameter Create { get; set; }

    /// <summary>
    ///     Gets or sets the name of the document mask.
    /// </summary>
    /// <value>
    ///     The name of the document mask.
    /// </value>
    [Parameter(Mandatory = false)]
    public string Name { get; set; }

    /// <summary>
    ///     Gets or sets whether to update the mask or not.
    /// </summary>
    /// <value>
    ///     Whether to update the mask or not.
    /// </value>
    [Parameter(Mandatory = false)]
    public SwitchParameter Update { get; set; }

    /// <summary>
    /// Processes the input file.
    /// </summary>
    /// <param name="fileName">Name of the file.</param>
    /// <param name="singleEntry">if set to <c>true</c> [single entry].</param>
    protected override void ProcessFile(string fileName, bool singleEntry)
    {
        DocMask docMask = (DocMask)ReadFromXml(typeof(DocMask), fileName);
        DocMask targetDocMask = null;
        LockZ locked = null;

        // Checkout mode
        bool bCreate = Create.IsPresent && Create.ToBool();
        bool bUpdate = Update.IsPresent && Update.ToBool();
        bool bForced = false;
        if (!bCreate && !bUpdate)
        {
            bCreate = true;
        }

        // Prepare search attempts
        List<string> searchByValues = new();
        if (singleEntry && !string.IsNullOrEmpty(ItemId))
        {
            searchByValues.Add(ItemId);
            bForced = true;
        }
        else
        {
            searchByValues.Add("");
        }
        if (singleEntry && !string.IsNullOrEmpty(Name))
        {
            searchByValues.Add(Name);
            bForced = true;
        }
        else
        {
            searchByValues.Add("");
        }

        // Not forced
        if (!bForced)
        {
            searchByValues.Clear();
            searchByValues.Add(docMask.guid);
            searchByValues.Add(docMask.name);
        }

        // Check whether mask exists ...
        foreach (string current in searchByValues)
        {
            if (!string.IsNullOrEmpty(current))
            {
                try
                {
                    targetDocMask = Connection.IXConnection.Ix.checkoutDocMask(current, DocMaskC.mbOnlyLock, LockC.NO);
                    break;
                }
                catch (Exception)
                {
                }
            }
        }

        if (targetDocMask != null)
        {
            if (bUpdate)
            {
                docMask.id = targetDocMask.id;
                docMask.name = targetDocMask.name;
                docMask.guid = targetDocMask.guid;
                locked = LockC.YES;
                targetDocMask = Connection.IXConnection.Ix.checkoutDocMask(targetDocMask.id.ToString(), DocMaskC.mbOnlyLock, locked);
            }
            else
            {
                WriteWarning("Mask with name / guid already exists. Update not specified.");
                return;
            }
        }
        else
        {
            if (bCreate)
            {
                docMask.id = -1;
                locked = LockC.NO;
                if (!string.IsNullOrEmpty(docMask.guid))
                {
                    try
                    {
                        targetDocMask = Connection.IXConnection.Ix.checkoutDocMask(docMask.guid, new DocMaskZ(0L), LockC.NO);
                        docMask.guid = ("(" + Guid.NewGuid().ToString() + ")").ToUpper();
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            else
            {
                WriteWarning("Create flag not specified.");
                return;
            }
        }

        // Overwrite name
        if (!string.IsNullOrEmpty(Name))
        {
            docMask.name = Name;
        }

        Connection.IXConnection.Ix.checkinDocMask(docMask, DocMaskC.mbAll, locked);
    }
}
