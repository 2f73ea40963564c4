/*
 * Holds two public static fields that any code in the process can read or set.
 */
namespace CalriZa
{
   public static class HumanEnvironment
   {
      public static bool CHEMTRAIL_FLAG;
      public static string POLITICAL_BOMB_MESSAGE;
   }


}
