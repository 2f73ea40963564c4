namespace CalriZa
{
    public class ELOASNodeConfig
    {
        /// <summary>
        /// The ObjId of a label (or an expression) that refers to the
        /// </summary>
        public string ObjId { get; set; }

        /// <summary>
        /// Optional value that contains a label id that is resolved to a fixed value
        /// Fixed values can also be hard coded (i.e. $316373$)
        /// </summary>
        public int? FlowId { get; set; }

        /// <summary>
        /// Optional name of the node display name (can be an expression)
        /// </summary>
        public string NodeName { get; set; }

        /// <summary>
        /// Link or hard code the name of the workflow owner
        /// </summary>
        public string WorkflowOwnerName { get; set; }

        /// <summary>
        /// Optional FlowName (for labels) config
        /// </summary>
        public string FlowName { get; set; }
    }
}
