/*
 * Holds the result of one purchase document status query: its status code, document and vendor
 * numbers, booking date, payment proposal data and cost units. CostUnits starts as an empty list,
 * so callers can add to it directly.
 */
using System;
using System.Collections.Generic;

namespace CalriZa.Navision
{
    public class NAVPurchaseInvoiceStatus
    {
        public NAVPurchaseInvoiceStatus() { }

        public StatusCode Status { get; set; }
        public string InternalNumber { get; set; }
        public Boolean MissingHeaderRow { get; set; }
        public List<string> CostUnits { get; set; } = new List<string>();
        public DateTime? BookingDate { get; set; }
        public Decimal? PaymentSum { get; set; }
        public string ProposalId { get; set; }
        public string CreditorSearchName { get; set; }
        public string CreditorId { get; set; }

    }
}
