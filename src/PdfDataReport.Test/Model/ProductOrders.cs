/*
 * Holds one order row for report test data: ids, customer, item count, amount, status, order date,
 * and a nullable ShippedDate.
 */
namespace PdfDataReport.Test.Model
{
    using System;

    public class ProductOrders
    {
        public int OrderId { get; set; }

        public DateTime OrderDate { get; set; }

        public string OrderStatus { get; set; }

        public int CustomerId { get; set; }

        public string CustomerName { get; set; }

        public int NumberOfItems { get; set; }

        public decimal OrderAmount { get; set; }

        public DateTime? ShippedDate { get; set; }
    }
}
