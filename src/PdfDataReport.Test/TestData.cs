/*
 * Builds in-memory lists of sample rows for the report builder. The order list starts from eight
 * fixed orders and can be extended with generated orders and an extra block of group orders at a
 * chosen position. The wide-row list varies its cell contents by row number. Each call builds new
 * objects, so callers may change the returned list freely.
 */
namespace PdfDataReport.Test
{
    using PdfDataReport.Test.Model;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public static class TestData
    {
        /// <summary>
        /// Returns 8 fixed orders, plus increaseSize generated orders when increaseSize &gt; 0,
        /// plus increaseGroupSize extra orders placed right after generated row
        /// increaseGroupPosition. The extra block is added only if that position lies in
        /// 0..increaseSize-1. For example, (50, 10, 9) gives 8 + 50 + 10 = 68 rows.
        /// </summary>
        public static List<ProductOrders> GetOrderDataList(int increaseSize = 0, int increaseGroupSize = 0, int increaseGroupPosition = 0)
        {
            // The fixed rows are not in OrderId order. The statuses are four SHIPPED, three
            // PENDING and one CANCELLED. CustomerId 9030 appears under two names, and 9040 appears
            // on two orders. Dates are parsed as month/day/year with the current culture.
            var dataList = new ProductOrders[]
            {
                new ProductOrders
                {
                    OrderId = 20561,
                    CustomerId = 9010,
                    CustomerName = "Morgan Tester",
                    NumberOfItems = 3,
                    OrderDate = DateTime.ParseExact("10/02/2015", "MM/dd/yyyy", System.Globalization.CultureInfo.CurrentCulture),
                    OrderStatus = "SHIPPED",
                    OrderAmount = 250.68M,
                    ShippedDate = DateTime.ParseExact("10/03/2015", "MM/dd/yyyy", System.Globalization.CultureInfo.CurrentCulture),
                },
                new ProductOrders
                {
                    OrderId = 20562,
                    CustomerId = 9020,
                    CustomerName = "Riley Sample",
                    NumberOfItems = 1,
                    OrderDate = DateTime.ParseExact("10/12/2015", "MM/dd/yyyy", System.Globalization.CultureInfo.CurrentCulture),
                    OrderStatus = "SHIPPED",
                    OrderAmount = 85.90M,
                    ShippedDate = DateTime.ParseExact("10/13/2015", "MM/dd/yyyy", System.Globalization.CultureInfo.CurrentCulture),
                },
                new ProductOrders
                {
                    OrderId = 20565,
                    CustomerId = 9050,
                    CustomerName = "Casey Demo",
                    NumberOfItems = 4,
                    OrderDate = DateTime.ParseExact("10/16/2015", "MM/dd/yyyy", System.Globalization.CultureInfo.CurrentCulture),
                    OrderStatus = "SHIPPED",
                    OrderAmount = 310.46M,
                    ShippedDate = DateTime.ParseExact("10/19/2015", "MM/dd/yyyy", System.Globalization.CultureInfo.CurrentCulture),
                },
                new ProductOrders
                {
                    OrderId = 20567,
                    CustomerId = 9030,
                    CustomerName = "Jamie Placeholder",
                    NumberOfItems = 2,
                    OrderDate = DateTime.ParseExact("10/20/2015", "MM/dd/yyyy", System.Globalization.CultureInfo.CurrentCulture),
                    OrderStatus = "SHIPPED",
                    OrderAmount = 69.00M,
                    ShippedDate = DateTime.ParseExact("10/21/2015", "MM/dd/yyyy", System.Globalization.CultureInfo.CurrentCulture),
                },
                new ProductOrders
                {
                    OrderId = 20563,
                    CustomerId = 9030,
                    CustomerName = "Taylor Mock",
                    NumberOfItems = 2,
                    OrderDate = DateTime.ParseExact("10/14/2015", "MM/dd/yyyy", System.Globalization.CultureInfo.CurrentCulture),
                    OrderStatus = "PENDING",
                    OrderAmount = 104.70M,
                    ShippedDate = null,
                },
                new ProductOrders
                {
                    OrderId = 20566,
                    CustomerId = 9060,
                    CustomerName = "Quinn Fictive",
                    NumberOfItems = 1,
                    OrderDate = DateTime.ParseExact("10/20/2015", "MM/dd/yyyy", System.Globalization.CultureInfo.CurrentCulture),
                    OrderStatus = "PENDING",
                    OrderAmount = 44.89M,
                    ShippedDate = null,
                },
                new ProductOrders
                {
                    OrderId = 20568,
                    CustomerId = 9040,
                    CustomerName = "Drew Imaginary",
                    NumberOfItems = 1,
                    OrderDate = DateTime.ParseExact("10/20/2015", "MM/dd/yyyy", System.Globalization.CultureInfo.CurrentCulture),
                    OrderStatus = "PENDING",
                    OrderAmount = 35.55M,
                    ShippedDate = null,
                },
                new ProductOrders
                {
                    OrderId = 20564,
                    CustomerId = 9040,
                    CustomerName = "Drew Imaginary",
                    NumberOfItems = 2,
                    OrderDate = DateTime.ParseExact("10/14/2015", "MM/dd/yyyy", System.Globalization.CultureInfo.CurrentCulture),
                    OrderStatus = "CANCELLED",
                    OrderAmount = 68.20M,
                    ShippedDate = null,
                },
            };

            // The array is copied into a List so that generated rows can be appended.
            var listData = dataList.ToList();

            if (increaseSize > 0)
            {
                // The status text starts at "TEST 4" and moves to the next number every increment
                // rows.
                var increment = 10;
                var statusNumber = 4;
                var statusString = "TEST ";
                var status = statusString + statusNumber;
                var customerIdStart = 10200;
                var customerIdGroupStart = 3500;

                for (var i = 0; i < increaseSize; i++)
                { 
                    // With increment 10, rows 0 to 9 get "TEST 4", rows 10 to 19 get "TEST 5", and
                    // so on, so 50 rows end with "TEST 8". The i != 0 check keeps row 0 at the
                    // start value.
                    if (i != 0 && (i % increment == 0))
                    {
                        statusNumber++;
                        status = statusString + statusNumber;
                    }

                    // Ids follow the loop index. Row 0 is OrderId 20570 with CustomerId 10200 and
                    // name "Customer 10200". Every generated row has 2 items and 100.50 with no
                    // ship date.
                    var data = new ProductOrders
                        {
                            OrderId = 20570 + i,
                            CustomerId = customerIdStart + i,
                            CustomerName = "Customer " + (customerIdStart + i),
                            NumberOfItems = 2,
                            OrderDate = DateTime.ParseExact("10/20/2015", "MM/dd/yyyy", System.Globalization.CultureInfo.CurrentCulture),
                            OrderStatus = status,
                            OrderAmount = 100.50M,
                            ShippedDate = null,
                        };

                    listData.Add(data);

                    // The group block comes right after the generated row at increaseGroupPosition
                    // and shares its status. With position 9 and group size 10, "TEST 4" holds 10
                    // + 10 = 20 rows.
                    if (increaseGroupSize > 0 && increaseGroupPosition == i)
                    {
                        for (var g = 0; g < increaseGroupSize; g++)
                        {
                            // Group rows use a separate id range: OrderId 10020+g and CustomerId
                            // 3500+g. Each has 3 items and 140.20.
                            var data2 = new ProductOrders
                            {
                                OrderId = 10020 + g,
                                CustomerId = customerIdGroupStart + g,
                                CustomerName = "Customer " + (customerIdGroupStart + g),
                                NumberOfItems = 3,
                                OrderDate = DateTime.ParseExact("10/22/2015", "MM/dd/yyyy", System.Globalization.CultureInfo.CurrentCulture),
                                OrderStatus = status,
                                OrderAmount = 140.20M,
                                ShippedDate = null,
                            };

                            listData.Add(data2);
                        }
                    }
                }
            }

            return listData;
        }

        /// <summary>
        /// The loop runs from 1 up to rowCount - 1, so it returns rowCount - 1 rows. The default 10
        /// gives 9 rows, 50 gives 49, and any rowCount of 1 or less gives an empty list.
        /// </summary>
        public static List<TestAutoSetPage> GetTestAutoSetPageList(int rowCount = 10)
        {
            var listData = new List<TestAutoSetPage>();
            
            for (var i = 1; i < rowCount; i++)
            {
                var data = new TestAutoSetPage
                {
                    TestColumn_A = "ID Number" + i,
                    TestColumn_B = i == 4 || i == 8 ? "" : "Data source " + i,
                    TestColumn_C = i == 3 || i == 6 || i == 8 ? "Nothing" : "The test result " + i,
                    TestColumn_D = i == 1 || i == 5 ? "-" : (2038 * i).ToString(),
                    TestColumn_E = "Cell value " + i,
                    TestColumn_F = i == 2 || i == 5 || i == 6 ? "" : "My test comment " + i,
                    TestColumn_G = "Custom section " + i,
                    TestColumn_H = i == 2 || i == 6 || i == 7 ? "No" : "Yes",
                    TestColumn_I = i == 2 ? "All others are empty" : "",
                    TestColumn_J = i == 1 ? "Add width to page" : default(string),
                    TestColumn_K = i == 1 ? "Add last column" : default(string),
                };

                listData.Add(data);
            }

            return listData;
        }
    }
}
