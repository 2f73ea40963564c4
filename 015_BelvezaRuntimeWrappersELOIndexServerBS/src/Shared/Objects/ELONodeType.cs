/*
 * Kinds of workflow nodes that can be inserted into a workflow. A technical task is an action node
 * that no user works on: scripts (onEnter/onExit) and properties do its work.
 */
namespace Belveza.Runtime.Wrappers.ELOIndexServerBS.Shared.Objects
{
    public enum ELONodeType
    {
        TechnicalTask
    }
}
