using JalteTia.IndexServer;
using System.Management.Automation;

namespace CalriZa;

/// <summary>
/// Gets the ELO fulltext timestamp.
/// </summary>
/// <seealso cref="IXCmdlet" />
[Cmdlet(VerbsCommon.Get, "ELOFulltextTimestamp")]
[CmdletDescription("Gets the timestamp of the ELO fulltext")]
public class GetELOFulltextTimestampCmd : IXCmdlet
{
    /// Gets or sets a value indicating whether to update the fulltext timestamp.
    [Parameter(Mandatory = false)]
    public SwitchParameter Update { get; set; }

    /// Initializes a new instance of the <see cref="GetELOFulltextTimestampCmd"/> class.
    public GetELOFulltextTimestampCmd()
    {
    }

    /// Called at the beginning of cmdlet execution.
    protected override void BeginProcessing()
    {
        base.BeginProcessing();
        FulltextConfig c = null;
        c = Connection.IXConnection.Ix.configureFulltext(null, null);
        WriteVerbose("Next-Run: " + c.indexerConfig.updaterConfig.nextRunAt);
        WriteVerbose("Interval: " + c.indexerConfig.updaterConfig.intervalMinutes);
        if (Update.IsPresent && Update.ToBool())
        {
            WriteVerbose("Setting updater config to running");
            c.indexerConfig.updaterConfig.status = de.elo.ix.client.search.SearchIndexerStatus.STARTED;
            c = Connection.IXConnection.Ix.configureFulltext(null, c);
        }
        WriteObject(c.indexerConfig.updaterConfig.updateNewerThan);
    }
}
