/*
 * Empty marker attribute that carries no data of its own.
 */
using System;

namespace CalriZa.Attributes
{
   public class CheckSumAttribute:Attribute
   {
   }
}
