/*
 * Builds one ELOOcrRect from the optional integer parameters and writes it to the pipeline. Each
 * supplied parameter is copied to the property of the same name, and omitted ones keep the
 * object's default value. Top, Left, Bottom, Right, Width and Height are set independently, so
 * nothing checks that, say, Left plus Width equals Right.
 */
using System.Management.Automation;
using Belveza.Runtime.Wrappers.ELOIndexServerBS;
// ReSharper disable RedundantOverriddenMember
// ReSharper disable UnusedAutoPropertyAccessor.Global
// ReSharper disable AutoPropertyCanBeMadeGetOnly.Local
#pragma warning disable CS1591
// ReSharper disable InconsistentNaming

namespace CalriZa
{
    [Cmdlet(VerbsCommon.Get, "ELOOCRRectangle")]
    public class GetELOOCRRectangleCmd : Cmdlet
    {
        [Parameter(Mandatory = false, HelpMessage = "Top value of the rectangle")]
        public int? Top { get; set; }

        [Parameter(Mandatory = false, HelpMessage = "Left value of the rectangle")]
        public int? Left { get; set; }

        [Parameter(Mandatory = false, HelpMessage = "Width value of the rectangle")]
        public int? Width { get; set; }

        [Parameter(Mandatory = false, HelpMessage = "Height value of the rectangle")]
        public int? Height { get; set; }

        [Parameter(Mandatory = false, HelpMessage = "Bottom value of the rectangle")]
        public int? Bottom { get; set; }

        [Parameter(Mandatory = false, HelpMessage = "Right value of the rectangle")]
        public int? Right { get; set; }

        protected override void ProcessRecord()
        {
            base.ProcessRecord();

            // A new rectangle is created for every pipeline record, so values never carry over
            // between records.
            ELOOcrRect res = new ELOOcrRect();

            // HasValue separates "not given" from an explicit 0. For example, -Top 0 sets Top to
            // 0, while leaving Top out keeps the default.
            if (this.Top.HasValue)
                res.Top = this.Top.Value;
            if (this.Left.HasValue)
                res.Left = this.Left.Value;
            if (this.Bottom.HasValue)
                res.Bottom = this.Bottom.Value;
            if (this.Right.HasValue)
                res.Right = this.Right.Value;
            if (this.Width.HasValue)
                res.Width = this.Width.Value;
            if (this.Height.HasValue)
                res.Height = this.Height.Value;

            this.WriteObject(res);
        }
    }
}
