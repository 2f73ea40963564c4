using JalteTia.IndexServer;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace CalriZa;

/// <summary>
/// Represents a package containing workflow diagrams, Sords, DocMasks, and user information.
/// </summary>
[XmlRoot("Package")]
public class ImportExportItemPackage
{
    /// Initializes a new instance of the <see cref="ImportExportItemPackage"/> class.
    public ImportExportItemPackage()
    {
        // Init
        MissingUserIDs = new List<int>();
    }

    /// <summary>
    ///     Gets or sets the workflow diagrams.
    /// </summary>
    /// <value>
    ///     The workflow diagrams.
    /// </value>
    public WFDiagram[] WFDiagrams { get; set; }

    /// <summary>
    ///     Gets or sets the Sords.
    /// </summary>
    /// <value>
    ///     The Sords.
    /// </value>
    public Sord[] Sords { get; set; }

    /// <summary>
    ///     Gets or sets the DocMasks.
    /// </summary>
    /// <value>
    ///     The DocMasks.
    /// </value>
    public DocMask[] DocMasks { get; set; }

    /// <summary>
    ///     Gets or sets the missing user identifiers.
    /// </summary>
    /// <value>
    ///     The missing user identifiers.
    /// </value>
    [XmlIgnore]
    public List<int> MissingUserIDs { get; set; }

    /// <summary>
    /// Gets or sets the user infos.
    /// </summary>
    /// <value>
    /// The user infos.
    /// </value>
    public UserInfo[] UserInfos { get; set; }
}
