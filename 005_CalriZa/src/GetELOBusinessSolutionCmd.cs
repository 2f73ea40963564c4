/*
 * Lists business solutions from two folders under the administration path: the standard one and
 * the custom one. Each folder gets its own wrapper and a find with that folder as parent. Every
 * child node becomes an IXBusinessSolution with its short name, its SOL_VERSION meta value and a
 * flag that is set only for the custom folder. Results are written after each folder's find, so a
 * solution found in both folders is written twice.
 */
using Belveza.Runtime.Wrappers.ELOIndexServerBS;
using Belveza.Runtime.Wrappers.ELOIndexServerBS.Objects;
using System;
using System.Collections.Generic;
using System.Management.Automation;

namespace CalriZa
{
    [Cmdlet(VerbsCommon.Get, "ELOBusinessSolution")]
    [OutputType(typeof(IXBusinessSolution))]
    public class GetELOBusinessSolutionCmd : CalriZa.IXCmdlet
    {
        protected override void ProcessRecord()
        {
            base.ProcessRecord();

            // store the list
            List<IXBusinessSolution> solutions = new List<IXBusinessSolution>();

            // standard business solutions and custom business solutions (normally the same, but who knows ...)
            string[] paths = new string[] { "Business Solutions", "Business Solutions Custom" };

            // The loop index also sets the flag: 0 means standard and 1 means custom. Reordering
            // the paths array would swap the flags.
            for (int i=0; i<paths.Length; i++)
            {
                using (var ix = Connection.CreateIXWrapper())
                {
                    ELOFindOptions findOptions = new ELOFindOptions();
                    findOptions.ParentID = "ARCPATH:/Administration/" + paths[i];   // parent object arcpath

                    using (ELOFindResult result = ix.FindFirstSords(findOptions))
                    {
                        
                        foreach (ELORepositoryNode node in result.Nodes)
                        {
                            IXBusinessSolution bs = new IXBusinessSolution();

                            // get meta key version
                            string version = node.GetMetaKey("SOL_VERSION") as string;

                            bs.Name = node.ShortName;
                            // The as cast leaves Version null when SOL_VERSION is missing or not a
                            // string.
                            bs.Version = version;
                            if (i == 0)
                                bs.HasCustomInstance = false;
                            else
                                bs.HasCustomInstance = true;

                            solutions.Add(bs);
                        }

                        // write object
                        foreach(IXBusinessSolution bs2 in solutions)
                        {
                            this.WriteObject(bs2);
                        }
                        // Clearing stops the first folder's results from being written again after
                        // the second folder.
                        solutions.Clear();
                    }
                }
            }
        }
    }
}
