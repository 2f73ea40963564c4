/*
 * Workflow node types as the server stores them in WFNode.type. DEFAULT_ACTION is the ordinary
 * node that a user (or group) works on.
 */
using JalteTia.IndexServer;

namespace Belveza.Runtime.Wrappers.ELOIndexServerBS
{
    public enum WorkflowNodeType
    {
        BEGIN = WFNodeC.TYPE_BEGIN,
        END = WFNodeC.TYPE_END,
        DEFAULT_ACTION = WFNodeC.TYPE_PERSONNODE,
        DECISION = WFNodeC.TYPE_DECISION,
        CYCLE = WFNodeC.TYPE_CYCLE,
        SPLIT = WFNodeC.TYPE_SPLITNODE
    }
}
