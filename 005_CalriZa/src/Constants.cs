/*
 * Shared enumerations and constant strings for the module, grouped into three namespaces. Where
 * numbers are explicit they fix each member's stored integer, so reordering members does not
 * change values. The [Flags] enums are bit masks that are combined with bitwise OR and tested per
 * bit.
 */
using System;

namespace CalriZa
{
   public enum XpoBaseClass { PersistentBase, XPBaseObject, XPLiteObject, XPCustomObject, XPObject };
   public enum ClassBuilderMode { Xpo, NativeLikeXpo, NativeWithFields };

   public enum WellKnownMapDomains
   {
      /// <summary>
      /// XCOptions has no explicit value, so it follows on as 7.
      /// </summary>
      Object = 0, WorkflowActive = 1, WorkflowFinished = 2, ALOptions = 3, IXOptions = 4, FTOptions = 5, DMOptions = 6, XCOptions
   }

   public enum ChangeSordMaskBehaviour {NoAction, CopyByKeyNameAndKeep, CopyByKeyNameAndDiscard  }

   public enum DocumentPathType { MD5, Centera, TSM }

   public enum NoteType { Personal, Stamp, Normal, AnnotationFreehand, AnnotationLine }

   /// <summary>
   /// Values are not in declaration order: ReadWrite is 2000, Version is 2001 and ReadOnly is 2002.
   /// </summary>
   public enum ArchivingMode { ReadWrite = 2000, ReadOnly=2002, Version = 2001 }

   public enum DateField { Auto, DeleteDate, InsertDate, ExternalDate }

   [Flags]
   public enum ELOMaskType
   {
      /// <summary>
      /// All is zero, the empty mask, so HasFlag(All) is true for every value. For example, Custom
      /// | Table is 6.
      /// </summary>
      All = 0,System=1, Custom=2,Table=4, ObjKeys=8,Aspects=0x10
   }

   public enum SplitSubFolderPath { Year, YearMonth, YearMonthDay }

   public enum ELODateType {  Auto = 0, ISODate = 1, NumericDate = 2, Timestamp=3 }

   public enum EncryptionMethod { MD5, SHA256, Internal, ELO, BCrypt }
    
   [Flags]
   public enum SetACLMode { Invalid = 0 ,Set = 0x1, Add=0x2, And=0x4, Subtract=0x8 }

}

namespace CalriZa.Schema
{
   [Flags]
   public enum UserRights : int
   {
      StartWorkflows = 256, DeleteFolders = 1024, DeleteDocuments = 512,
      SAPAdmin = 4096, MainAdmin = 1, SubAdmin = 64,
      Import = 8192, Export = 16384, EditMask = 32768,
      /// <summary>
      /// OptionGroup is int.MinValue, the sign bit 0x80000000, so any mask containing it is
      /// negative as an int.
      /// </summary>
      ChangeMask = 16777216, DeleteVersion = 268435456, OptionGroup = -2147483648, IgnoreACL = 4194304,
      EditACL = 2097152, EditConfig = 2, EditReplicationSet = 1048576,
      DeleteReadOnly = 524288
   }

   public enum UserRights2 : int
   {
      ManageWorkflows = 64, InteractiveLogin = 1, ShowUser = 4,
      /// <summary>
      /// Bit positions are written as shifts, so 1 &lt;&lt; 12 is 4096.
      /// </summary>
      CanBeSubstituted = 1 << 12,
      DesktopClientPlus = 1 << 15,
      FunctionalRole = 1 << 14,
      LimitedClient = 1 << 7,
      AnalyticsDiscover = 1 << 8,
      AnalyticsVisualize = 1 << 9,
      Last = 1 << 17,
      EditWorkflows = 1 << 16,
      CanUseAI = 1 << 17
   }

   public enum SortOrder { Alphabetic = 0, AlphabeticInverse = 1, InsertDate = 2,
      InsertDateInverse = 3, ExternalDateInverse = 4, UserName = 5, Manual = 6, ExternalDate =7}

   public enum IndexAction { Reorganize, Rebuild }
}

namespace CalriZa.XmlHelper
{
   public static class XmlNamespaces
   {
      /// <summary>
      /// Standard W3C namespace URIs for the xml prefix, xmlns declarations, and XML Schema
      /// instance and definition documents.
      /// </summary>
      public const string Xml = "http://www.w3.org/XML/1998/namespace";
      public const string XmlNs = "http://www.w3.org/2000/xmlns/";
      public const string XmlNsPrefix = "xmlns";
      public const string Xsi = "http://www.w3.org/2001/XMLSchema-instance";
      public const string Xsd = "http://www.w3.org/2001/XMLSchema";

   }
}
