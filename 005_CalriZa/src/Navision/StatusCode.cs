/*
 * Status values, starting with Unknown at the implicit value zero.
 */
namespace CalriZa.Navision
{
   public enum StatusCode
   {
      Unknown, Imported, Booked, PaymentProposal, Paid, Cancelled
   }

}
