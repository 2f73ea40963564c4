/*
 * Imports a workflow diagram from an XML file into the index server, creating or updating it, and
 * carries its user references over to the target system. ProcessFile reads the diagram and a raw
 * UserInfo array from the same file, looks for an existing workflow by id, name or guid, and then
 * picks update or create. It then maps each user id used by nodes and escalations to a
 * target-system id, creating missing users with a random password, and rewrites the ids before
 * checking the diagram in. Any unmapped node user stops the import with an exception before
 * check-in.
 */
using JalteTia.IndexServer;
using System;
using System.Collections.Generic;
using System.Management.Automation;
using System.Reflection;
using System.Security.Cryptography;

namespace CalriZa;

/// <summary>
/// Command for importing an ELO workflow.
/// </summary>
/// <seealso cref="ImportItemCmdlet" />
[Cmdlet(VerbsData.Import, "ELOWorkflow")]
[CmdletDescription("Import an ELO workflow from a template")]
public class ImportELOWorkflowCmd : ImportItemCmdlet
{
    /// <summary>
    ///     Gets or sets the type of the workflow.
    /// </summary>
    /// <value>
    ///     The type of the workflow.
    /// </value>
    [Parameter(Mandatory = false)]
    public string WorkflowType { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether to create a new workflow.
    /// </summary>
    /// <value>
    ///   <c>true</c> to create a new workflow; otherwise, <c>false</c>.
    /// </value>
    [Parameter(Mandatory = false)]
    public SwitchParameter Create { get; set; }

    /// <summary>
    ///     Gets or sets the name of the workflow.
    /// </summary>
    /// <value>
    ///     The name of the workflow.
    /// </value>
    [Parameter(Mandatory = false)]
    public string Name { get; set; }

    /// <summary>
    /// Gets or sets the object identifier.
    /// </summary>
    /// <value>
    /// The object identifier.
    /// </value>
    [Parameter(Mandatory = false)]
    public string ObjectId { get; set; }

    ///  <summary>
    /// Gets or sets a value indicating whether to update the workflow.
    /// </summary>
    /// <value>
    /// A value indicating whether to update the workflow.
    /// </value>
    [Parameter(Mandatory = false)]
    public SwitchParameter Update { get; set; }

    /// <summary>
    /// Processes a file for importing a workflow.
    /// </summary>
    /// <param name="fileName">The path to the file to be processed.</param>
    /// <param name="singleEntry">If true, only a single workflow entry will be processed.</param>
    protected override void ProcessFile(string fileName, bool singleEntry)
    {
        // The user list is read from the same file as the diagram; when it is null, the user
        // mapping step is skipped and any named node user then fails to resolve further down.
        var addInfo = (Array)ReadFromXmlRaw(typeof(UserInfo), fileName);
        WFDiagram wfDiagram = (WFDiagram)ReadFromXml(typeof(WFDiagram), fileName);
        WFDiagram targetDiagram = null;

        WFTypeZ typeToCheckout = wfDiagram.type;
        if (!string.IsNullOrEmpty(WorkflowType))
        {
            // The WorkflowType text is matched case-insensitively against the public static fields
            // of WFTypeC, so the field's value replaces the diagram's own type for every checkout
            // below.
            typeToCheckout =
                (WFTypeZ)typeof(WFTypeC).GetField(WorkflowType, BindingFlags.Public | BindingFlags.Static | BindingFlags.IgnoreCase).GetValue(null);
        }

        LockZ locked = null;

        // Checkout mode
        bool bCreate = Create.IsPresent && Create.ToBool();
        bool bUpdate = Update.IsPresent && Update.ToBool();
        bool bForced = false;
        // With neither switch given, the command defaults to create-only: an existing workflow
        // then only produces a warning.
        if (!bCreate && !bUpdate)
        {
            bCreate = true;
        }

        // Prepare search attempts
        List<string> searchByValues = new();
        // Search values only count as forced for a single-entry import with an explicit ItemId or
        // Name; the empty placeholders are skipped by the lookup loop.
        if (singleEntry && !string.IsNullOrEmpty(ItemId))
        {
            searchByValues.Add(ItemId);
            bForced = true;
        }
        else
        {
            searchByValues.Add(string.Empty);
        }

        if (singleEntry && !string.IsNullOrEmpty(Name))
        {
            searchByValues.Add(Name);
            bForced = true;
        }
        else
        {
            searchByValues.Add(string.Empty);
        }

        // Not forced
        if (!bForced)
        {
            // Without forced values, the diagram's own guid and then its name are searched.
            searchByValues.Clear();
            searchByValues.Add(wfDiagram.guid);
            searchByValues.Add(wfDiagram.name);
        }

        // Check whether workflow exists ...
        foreach (string current in searchByValues)
        {
            if (!string.IsNullOrEmpty(current))
            {
                try
                {
                    // The loop has no break, so every non-empty value is tried and a later
                    // successful checkout replaces an earlier one; failed lookups are swallowed
                    // and leave the previous result.
                    targetDiagram = Connection.IXConnection.Ix.checkoutWorkFlow(current, typeToCheckout, WFDiagramC.mbLean, LockC.NO);
                }
                catch (Exception)
                {
                }
            }
        }

        if (targetDiagram != null)
        {
            if (bUpdate)
            {
                // Taking id, name and guid from the found workflow makes the check-in overwrite it
                // instead of adding a new one.
                wfDiagram.id = targetDiagram.id;
                wfDiagram.name = targetDiagram.name;
                wfDiagram.guid = targetDiagram.guid;
                locked = LockC.YES;
                targetDiagram = Connection.IXConnection.Ix.checkoutWorkFlow(wfDiagram.id.ToString(), typeToCheckout, WFDiagramC.mbLean, LockC.NO);
            }
            else
            {
                WriteWarning("Workflow with name / guid already exists. Update not specified.");
                return;
            }
        }
        else
        {
            if (bCreate)
            {
                // An id of -1 marks the diagram as new for the check-in.
                wfDiagram.id = -1;
                locked = LockC.NO;
                if (!string.IsNullOrEmpty(wfDiagram.guid))
                {
                    try
                    {
                        // If a workflow with this guid already exists, the checkout succeeds and a
                        // fresh guid in the form "(XXXXXXXX-...)" in upper case is set; if the
                        // checkout throws, the guid is free and is kept.
                        targetDiagram = Connection.IXConnection.Ix.checkoutWorkFlow(wfDiagram.guid, typeToCheckout, WFDiagramC.mbLean, LockC.NO);
                        wfDiagram.guid = ("(" + Guid.NewGuid().ToString() + ")").ToUpper();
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
            wfDiagram.name = Name;
        }

        // An owner id of -2 keeps its id but drops the owner name.
        if (wfDiagram.ownerId == -2)
        {
            wfDiagram.ownerName = null;
        }

        // Access rights from the source system are removed, not carried into the target.
        wfDiagram.acl = null;
        wfDiagram.aclItems = null;

        // Build user namelist
        var userIDConversionTable = new Dictionary<int, int>();
        // Node user ids are added without a duplicate check, while escalation ids are
        // deduplicated; negative ids are never collected.
        var usedIDList = new List<int>();
        foreach (var wfNode in wfDiagram.nodes)
        {
            if (wfNode == null)
            {
                continue;
            }

            if (!(wfNode.userId < 0))
            {
                usedIDList.Add(wfNode.userId);
            }

            foreach (var escDef in wfNode.timeLimitEscalations)
            {
                if (!(escDef.userId < 0))
                {
                    if (!usedIDList.Contains(escDef.userId))
                    {
                        usedIDList.Add(escDef.userId);
                    }
                }
            }
        }

        // Overwrite users
        if (addInfo != null)
        {
            foreach (var currentID in usedIDList)
            {
                // Repeated ids from the list are skipped here once they have been mapped.
                if (userIDConversionTable.ContainsKey(currentID))
                {
                    continue;
                }

                UserInfo currentUI = null;
                foreach (UserInfo currentUIFromList in addInfo)
                {
                    if (currentUIFromList.id == currentID)
                    {
                        currentUI = currentUIFromList;
                        break;
                    }
                }

                // An id with no entry in the file's user list stays unmapped; a node naming that
                // user will raise the resolve exception later.
                if (currentUI == null)
                {
                    continue;
                }

                try
                {
                    // The user is looked up in the target by name; success maps the source id to
                    // the id found there.
                    var uis = Connection.IXConnection.Ix.checkoutUsers(new[] { currentUI.name }, CheckoutUsersC.BY_IDS_RAW, LockC.NO);
                    userIDConversionTable.Add(currentUI.id, uis[0].id);
                    continue;
                }
                catch (Exception)
                {
                    // Any failure of the lookup is treated as a missing user, which is then
                    // created from the file's name, guid, type, description and properties, with
                    // no groups.
                    WriteWarning("User " + currentUI.name + " not present in target system. Try to create ...");
                    UserInfo notPresentUI = Connection.IXConnection.Ix.createUser(null);
                    notPresentUI.pwd = CreateRandomPassword();
                    notPresentUI.groupList = new int[0];
                    notPresentUI.name = currentUI.name;
                    if (!string.IsNullOrEmpty(currentUI.guid))
                    {
                        notPresentUI.guid = currentUI.guid;
                    }
                    notPresentUI.type = currentUI.type;
                    notPresentUI.desc = currentUI.desc;
                    notPresentUI.userProps = currentUI.userProps;
                    var czo = CheckinUsersC.NEW_USER;
                    // Servers whose version string starts with "9." get a CheckinUsersZ built from
                    // 1 | 4 instead of NEW_USER.
                    if (Connection.IXConnection.Version.StartsWith("9."))
                        czo = new CheckinUsersZ(1 | 4);
                    var checkuserIDs =
                        Connection.IXConnection.Ix.checkinUsers(new[] { notPresentUI }, 
                        czo, 
                        LockC.NO);
                    WriteVerbose("New user created with id " + checkuserIDs[0]);
                    // The first id returned by the check-in becomes the target id for this source
                    // user.
                    userIDConversionTable.Add(currentUI.id, checkuserIDs[0]);
                }
            }
        }

        foreach (var wfNode in wfDiagram.nodes)
        {
            if (wfNode == null)
            {
                continue;
            }

            // A node user id of -2 keeps its id but loses its name; escalations of such nodes are
            // not remapped.
            if (wfNode.userId == -2)
            {
                wfNode.userName = null;
            }
            else
            {
                // Nodes with id -1 or an empty user name are left unchanged, including their
                // escalations.
                if (wfNode.userId == -1)
                {
                    continue;
                }

                if (string.IsNullOrEmpty(wfNode.userName))
                {
                    continue;
                }

                if (userIDConversionTable.ContainsKey(wfNode.userId))
                {
                    wfNode.userId = userIDConversionTable[wfNode.userId];
                }
                else
                {
                    // A named node user without a mapping aborts the whole import before anything
                    // is checked in.
                    throw new Exception(string.Format("Cannot resolve user {0} (id := {1})...", wfNode.userName, wfNode.userId));
                }

                foreach (var escDef in wfNode.timeLimitEscalations)
                {
                    // Escalation ids without a mapping keep their source value instead of raising
                    // an error.
                    if (userIDConversionTable.ContainsKey(escDef.userId))
                    {
                        escDef.userId = userIDConversionTable[escDef.userId];
                    }
                }
            }
        }

        // Description ...
        if (!string.IsNullOrEmpty(ObjectId))
        {
            // ObjectId, when given, replaces the diagram's objId.
            wfDiagram.objId = ObjectId;
        }

        // The lock value is YES after an update and NO for a new workflow.
        var newWFID = Connection.IXConnection.Ix.checkinWorkFlow(wfDiagram, WFDiagramC.mbAll, locked);
    }

    /// <summary>
    /// Creates a random initial password for a newly created user.
    /// </summary>
    /// <returns>The generated password.</returns>
    private static string CreateRandomPassword()
    {
        // 24 random bytes encode to exactly 32 Base64 characters with no padding, since 24 is a
        // multiple of 3.
        var bytes = new byte[24];
        using (var rng = RandomNumberGenerator.Create())
        {
            rng.GetBytes(bytes);
        }
        return Convert.ToBase64String(bytes);
    }
}
