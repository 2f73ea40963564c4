/*
 * Rights of one ACL entry. The letters of the ACL text are R (READ), W (WRITE), D (DELETE),
 * E (EDIT), L (DOWNLOADSTAMPED, export with stamp) and P (PERMISSION, change the ACL; only in the
 * ELO 12 format). The mixed-case names are the same bits under the names of the client's rights
 * dialog.
 */
using System;

namespace Belveza.DMS.EloNativeClient.ELO.Security
{
    [Flags]
    public enum EloACERights
    {
        READ = 1,
        WRITE = 2,
        DELETE = 4,
        EDIT = 8,
        PERMISSION = 16,
        DOWNLOADSTAMPED = 32,

        AddDocument = READ,
        AddFolder = WRITE,
        Delete = DELETE,
        Edit = EDIT,
        ChangeACL = PERMISSION
    }
}
