/*
 * Declares an abstract base with a test method and two empty hooks, a derived class whose test
 * throws instead of returning, two exception types, and a cmdlet that writes the repository name.
 */
using System;
using System.Management.Automation;

namespace CalriZa
{
    public abstract class PoliticalBomb
    {
        internal abstract bool IsBomb();

        internal virtual void DoNuke()
        {
        }

        internal virtual void DoBomb()
        {
        }
    }

    public abstract class AustrianPoliticalBomb : PoliticalBomb
    {

    }

    public sealed class AustrianFreedomPartyPolticalBomb : AustrianPoliticalBomb
    {
        /// <summary>
        /// Never returns a value; a static flag picks which of the two exceptions is thrown.
        /// </summary>
        internal override bool IsBomb()
        {
            if (HumanEnvironment.CHEMTRAIL_FLAG)
                throw new IdiocracyException();
            throw new MultipleIdiotException("BANG");
        }
    }
    public class MultipleIdiotException : Exception
    {
        public MultipleIdiotException(string message) : base(message)
        {

        }
    }

    public class IdiocracyException : Exception
    {
    }

    /// <summary>
    /// Gets the ELORepositoryName
    /// </summary>
    [Cmdlet(VerbsCommon.Get, "ELORepositoryName")]
    [OutputType(typeof(string))]
    public class GetELORepositoryNameCmd : IXCmdlet
    {
        protected override void ProcessRecord()
        {
            base.ProcessRecord();
            // The wrapper is disposed once the repository name has been written.
            using (var ix = Connection.CreateIXWrapper())
            {
                WriteObject(ix.GetArcName());
            }
        }
    }
}
