/*
 * Reads a user's profile options from the index server and writes one IXProfileOpt for each
 * key/value pair. ProcessRecord builds a UserProfile request, asking for default and group values
 * only when their switches are set, and checks it out. It then walks the default, group and user
 * lists in that order, tagging each entry with its list name and, for group values, the group id.
 * Key filters entries by exact match, and a failed checkout becomes a non-terminating error.
 */
using System;
using System.Collections.Generic;
using System.Management.Automation;
using JalteTia.IndexServer;
using Belveza.Runtime.Wrappers.ELOIndexServerBS.Objects;

namespace CalriZa
{
	[Cmdlet("Get", "ELOProfileOptions")]
	public class GetELOProfileOptionsCmd : IXCmdlet
	{
		[Parameter(Mandatory = false, HelpMessage = "Include default options")]
		public SwitchParameter DefaultOptions { get; set; }

		[Parameter(Mandatory = false, HelpMessage = "Include group options")]
		public SwitchParameter GroupOptions { get; set; }

		[Parameter(Mandatory = false, HelpMessage = "Key name of the value")]
		public String Key { get; set; }

		[Parameter(Mandatory = false, HelpMessage = "UserID for users")]
		public String UserId { get; set; }

		protected override void ProcessRecord()
		{
			base.ProcessRecord();

			// Build the user profile parameters

			UserProfile uProfile = new UserProfile();
			bool queryDefault = this.DefaultOptions.ToBool();
			bool queryGroup = this.GroupOptions.ToBool();

			// Without UserId, a fixed id string is sent instead.
			if (!String.IsNullOrEmpty(UserId))
				uProfile.userId = UserId;
			else
				uProfile.userId = "2147483647";

			// Both switches are off by default, so default and group values are excluded unless
			// asked for.
			uProfile.excludeDefaultValues = !queryDefault;
			uProfile.excludeGroupValues = !queryGroup;

			try
			{
				uProfile = Connection.IXConnection.Ix.checkoutUserProfile(uProfile, LockC.NO);

				// These three lists stay parallel: index i of itemsList, listTypeName and groupId
				// all describe the same option set.
				List<KeyValue[]> itemsList = new List<KeyValue[]>();
				List<string> listTypeName = new List<string>();
				List<string> groupId = new List<string>();

				if (uProfile.defaultOptions != null)
				{
					itemsList.Add(uProfile.defaultOptions);
					listTypeName.Add("Default");
					groupId.Add(null);
				}
				if (uProfile.groupOptions != null)
				{
					itemsList.Add(uProfile.groupOptions);
					listTypeName.Add("Group");
					groupId.Add(System.Convert.ToString(uProfile.groupId));
				}

				if (uProfile.userOptions != null)
				{
					itemsList.Add(uProfile.userOptions);
					listTypeName.Add("User");
					groupId.Add(null);
				}

				for (int i = 0; i < itemsList.Count; i++)
				{
					KeyValue[] kvArray = itemsList[i];

					foreach (KeyValue kv in kvArray)
					{
						// The comparison is case-sensitive, and an empty Key lets every entry
						// through.
						if (!String.IsNullOrEmpty(Key) && kv.key != Key)
							continue;
						// userId here is read from the profile the server returned, not from the
						// request.
						WriteObject(new IXProfileOpt(kv, uProfile.userId, groupId[i], listTypeName[i]));
					}
				}
			}
			catch (Exception ex)
			{
				// Unable to check out profile for user
				WriteError(new ErrorRecord(ex, "CheckoutUserProfileFailed", ErrorCategory.NotSpecified, uProfile.userId));
			}
		}
	}
}
