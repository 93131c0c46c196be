using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Interop.QBPOSXMLRPLIB;
using UnifyController;
using UnifyDTO.Request;
using UnifyDTO.Response;
using UnifyUtility;
using Xunit;

namespace UnifyTests
{
    public class PosJobTests
    {
        [Fact]
        public void ConnectToQuickBookPostsThePosSettingsOrFailsForAnotherServer()
        {
            using (var pos = new PosFixture("2"))
            {
                pos.Run(new ExtensionResponse { MethodName = "ConnectToQuickBook" });

                var detail = Assert.Single(pos.Results<QBDDetailResponse>("ConnectToQuickBook"));
                Assert.Equal(pos.StoreFile, detail.CompanyName);
                Assert.Equal("6", detail.QBVersion);
                Assert.Equal("2", detail.POSStoreNo);
                Assert.Equal("localhost", detail.ServerName);
                Assert.Equal(12, detail.VersionPOS);

                CommonUtility.ServerName = "backoffice";
                pos.Run(new ExtensionResponse { MethodName = "ConnectToQuickBook" });
                Assert.Single(pos.Results<QBDDetailResponse>("ConnectToQuickBook"));
                Assert.Contains("Error while Connect  to QuickBooks", pos.Balloons);
            }
        }

        [Fact]
        public void DownloadCustomerPostsTheStoresCustomers()
        {
            using (var pos = new PosFixture())
            {
                pos.Run(new ExtensionResponse { MethodName = "DownloadCustomer" });

                var customers = pos.Results<List<QBDCustomerResponse>>("DownloadCustomer").Single();
                Assert.Equal(pos.Store.Elements("CustomerRet").Select(c => c.Element("ListID").Value), customers.Select(c => c.ListID));
                Assert.Equal(new[] { "Ada Lovelace", "Bob Baker", "Grace Hopper" }, customers.Select(c => c.Fullname));
                Assert.Equal("Baker", customers[1].LastName);
            }
        }

        [Fact]
        public void DownloadItemPostsTheKeptItemTypesWithTheStockOfTheChosenStore()
        {
            using (var pos = new PosFixture("2"))
            {
                pos.Run(new ExtensionResponse { MethodName = "DownloadItem" });

                var items = pos.Results<List<QBDItemResponse>>("DownloadItem").Single();
                Assert.Equal(new[] { "Inventory Part", "Inventory Part", "Assembly", "Group", "Non-inventory Part", "Service" }, items.Select(i => i.ItemType));
                Assert.DoesNotContain(items, i => i.ALU == "KY-700");  // a special-order item
                var boot = items.Single(i => i.ALU == "TB-100");
                Assert.Equal(new object[] { "Trail Boot", 129.99, 62.5, 5.0, 3.0, "SSC", "Ridgeline" }, new object[] { boot.FullyQualifiedName, boot.SalesPrice, boot.Cost, boot.QtyOnHand, boot.AvailableQty, boot.VendorName, boot.ManufacturersPartName });
            }
        }

        [Fact]
        public void TheStockColumnIsTheStoreNumbersOrTheCompanysForStoreZero()
        {
            foreach (var store in new[] { new { No = "0", Qty = 17.0, Available = 15.0 }, new { No = "1", Qty = 12.0, Available = 10.0 }, new { No = "3", Qty = 0.0, Available = -2.0 } })
            {
                using (var pos = new PosFixture(store.No))
                {
                    pos.Run(new ExtensionResponse { MethodName = "DownloadItem" });

                    var boot = pos.Results<List<QBDItemResponse>>("DownloadItem").Single().Single(i => i.ALU == "TB-100");
                    Assert.Equal(new[] { store.Qty, store.Available }, new[] { boot.QtyOnHand, boot.AvailableQty });
                }
            }
        }

        [Fact]
        public void DownloadOtherDataPostsTheStoresLists()
        {
            using (var pos = new PosFixture())
            {
                pos.Run(new ExtensionResponse { MethodName = "DownloadOtherData" });

                var data = pos.Results<List<QBDOtherDataResponse>>("DownloadOtherData").SelectMany(d => d).ToList();
                System.Func<string, IEnumerable<string>> of = type => data.Where(d => d.Type == type).Select(d => d.Description + "|" + d.ListID + "|" + d.CategoryType);
                Assert.Equal(new[] { "Retail|Retail|", "Wholesale|Wholesale|" }, of("CUSTOMER TYPE"));
                Assert.Equal(new[] { "Tax|1000000000000000011|", "Non|1000000000000000012|" }, of("SALES TAX CODE"));
                Assert.Equal(new[] { "State Sales Tax||5.5", "Exempt||0" }, of("SALES TAX ITEM"));
                Assert.Equal(new[] { "UPS||", "FedEx||" }, of("SHIPMENT METHODS"));
                Assert.Equal(new[] { "Regular|PriceLevel1|", "Member|PriceLevel2|", "Wholesale|PriceLevel3|" }, of("PRICE LEVEL"));
                Assert.Equal(new[] { "Season|0|" }, of("CUSTOM FIELD"));
                Assert.Equal(new[] { "Summit Supply Co|1000000000000000041|", "Coastal Textiles|1000000000000000042|" }, of("VENDOR"));
                Assert.Equal(new[] { "Footwear|1000000000000000031|FTW", "Camping|1000000000000000032|CMP" }, of("DEPARTMENT"));
            }
        }

        [Fact]
        public void SyncItemChangesThePriceTheStockOfTheStoreOrBoth()
        {
            using (var pos = new PosFixture("2"))
            {
                System.Func<string, int, double, double, ExtensionResponse> sync = (id, type, price, qty) => new ExtensionResponse
                {
                    RequestID = id,
                    MethodName = "SyncItem",
                    RequestData = CommonUtility.covertObjectToJson(new QBDPostRequest { ItemSyncType = type, ItemToSync = new List<QBDSyncItem> { new QBDSyncItem { ListID = "1000000000000000051", ItemType = "Inventory", PriceLevel = "PriceLevel2", Price = price, Quantity = qty } } }),
                };
                pos.Run(sync("1-price", 1, 115, 1), sync("2-quantity", 2, 1, 9), sync("3-both", 3, 110, 7));

                var posted = pos.Results<List<SyncItemResponse>>("SyncItem").Select(r => r.Single()).ToList();
                Assert.Equal(new[] { "QB_SUCCESS|115|5", "QB_SUCCESS|115|9", "QB_SUCCESS|110|7" }, posted.Select(r => r.Status + "|" + r.Price + "|" + r.Quantity));
                XElement boot = pos.Item("TB-100");
                Assert.Equal(new[] { "129.99", "110", "12", "7", "19" }, new[] { "Price1", "Price2", "OnHandStore01", "OnHandStore02", "QuantityOnHand" }.Select(f => boot.Element(f).Value));
            }
        }

        [Fact]
        public void ASyncOfAnUnknownItemIsPostedAsAnErrorAndChangesNothing()
        {
            using (var pos = new PosFixture())
            {
                string before = pos.Store.ToString();
                pos.Run(new ExtensionResponse
                {
                    MethodName = "SyncItem",
                    RequestData = CommonUtility.covertObjectToJson(new QBDPostRequest { ItemSyncType = 3, ItemToSync = new List<QBDSyncItem> { new QBDSyncItem { ListID = "999", ItemType = "Inventory", Price = 5, Quantity = 5 } } }),
                });

                var posted = pos.Results<List<SyncItemResponse>>("SyncItem").Single().Single();
                Assert.Equal("QB_ERROR", posted.Status);
                Assert.Contains("\"999\"", posted.SyncError);
                Assert.Equal(before, pos.Store.ToString());
            }
        }

        [Fact]
        public void CreateSalesReceiptCreatesTheCustomerAndMissingItemThenTheReceipts()
        {
            using (var pos = new PosFixture())
            {
                System.Func<string, string, SalesReceiptItemAdd[], OrderPostRequest> order = (id, customer, lines) =>
                {
                    var receipt = new SalesReceiptPOSAddRq();
                    receipt.SalesReceiptAdd.CustomerListID = customer;
                    receipt.SalesReceiptAdd.ShippingInformation = new ShippingInformation { AddressName = "Mary Ann Smith", City = "Portland", State = "ME", PostalCode = "04101", Country = "US" };
                    receipt.SalesReceiptAdd.SalesReceiptItemAdd.AddRange(lines);
                    return new OrderPostRequest { OrderID = id, OrderPostDetail = CommonUtility.covertObjectToJson(receipt), ItemInventory = new List<OrderInventoryItem> { new OrderInventoryItem { ItemFullName = "RJ-900", StoreQuantity = 10 } } };
                };
                var orders = new List<OrderPostRequest>
                {
                    order("1001", "", new[] { new SalesReceiptItemAdd { ALU = "TB-100", Qty = "1", Price = "129.99" }, new SalesReceiptItemAdd { ALU = "RJ-900", Desc1 = "Rain Jacket", Qty = "2", Price = "80" } }),
                    order("1002", "1000000000000000021", new[] { new SalesReceiptItemAdd { ALU = "TB-100" }, new SalesReceiptItemAdd { ListID = "1000000000000000052", Qty = "3" } }),
                    // A receipt the store refuses is posted back as not synced, with the store's reason.
                    order("1003", "1000000000000000999", new[] { new SalesReceiptItemAdd { ListID = "1000000000000000052", Qty = "1" } }),
                };
                pos.Run(new ExtensionResponse
                {
                    MethodName = "CreateSalesReceipt",
                    RequestData = CommonUtility.covertObjectToJson(new QBDPostRequest { ItemSetting = new ItemPostSetting { ItemCriteria = "ALU", QBProductType = "Inventory", IncomeAccount = "Sales" }, CustomerSetting = new CustomerPostSetting(), TransactionToCreate = orders }),
                });

                XElement store = pos.Store, customer = store.Elements("CustomerRet").Last(), jacket = pos.Item("RJ-900");
                var sales = store.Elements("SalesReceiptRet").ToList();
                Assert.Equal("Mary Smith", customer.Element("FullName").Value);
                Assert.Equal(new[] { "8", "8", "80" }, new[] { "OnHandStore01", "QuantityOnHand", "Price1" }.Select(f => jacket.Element(f).Value));
                Assert.Equal(new[] { "10", "37" }, new[] { "TB-100", "WS-200" }.Select(alu => pos.Item(alu).Element("OnHandStore01").Value));
                Assert.Equal(new[] { customer.Element("ListID").Value, "1000000000000000021" }, sales.Select(s => s.Element("CustomerListID").Value));
                Assert.Equal(new[] { "1000000000000000051", jacket.Element("ListID").Value, "1000000000000000051", "1000000000000000052" }, sales.SelectMany(s => s.Elements("SalesReceiptItemRet")).Select(l => l.Element("ListID").Value));

                var posted = pos.Results<List<QBDOrderTransactionResponse>>("CreateSalesReceipt").Single();
                Assert.Equal(new[] { "1001|True|1|297.14", "1002|True|2|176.7", "1003|False||0" }, posted.Select(p => p.OrderID + "|" + p.IsSynced + "|" + p.QBDTransactionNumber + "|" + p.QBDTrasactionTotal));
                Assert.Equal(sales.Select(s => s.Element("TxnID").Value), posted.Take(2).Select(p => p.QBDTransactioID));
                Assert.Contains("invalid reference to QuickBooks POS Customer \"1000000000000000999\"", posted[2].QBDTransactionMessage);
                Assert.Equal(customer.Element("ListID").Value, pos.Results<List<QBDCustomerResponse>>("CreateCustomer").Single().Single().ListID);
                Assert.Contains(pos.Results<List<QBDItemResponse>>("CreateItem").Single(), i => i.ListID == jacket.Element("ListID").Value && i.ALU == "RJ-900");
            }
        }

        [Fact]
        public void AJobPosDoesNotDoEndsInTheErrorBalloonAndNextJobsStillRun()
        {
            using (var pos = new PosFixture())
            {
                pos.Run(new ExtensionResponse { RequestID = "1-invoice", MethodName = "CreateInvoice", RequestData = CommonUtility.covertObjectToJson(new QBDPostRequest()) },
                    new ExtensionResponse { RequestID = "2-customers", MethodName = "DownloadCustomer" });

                Assert.Contains("Error while Creating invoice. Please check error log for more details", pos.Balloons);
                Assert.Empty(pos.Results<object>("CreateInvoice"));
                Assert.Equal(3, pos.Results<List<QBDCustomerResponse>>("DownloadCustomer").Single().Count);
            }
        }

        [Fact]
        public void QuickBooksConnectionTestSaysPosHasNone()
        {
            using (var pos = new PosFixture())
            {
                var result = new ExtensionController { deleShowBallonIcon = s => { } }.CheckConnectionWithQuickBook();

                Assert.False(result.Status);
                Assert.Equal("Method Check connection in qbd is not implement", result.Message);
            }
        }

        [Fact]
        public void AnIteratorContinuesWhereTheLastPageEnded()
        {
            using (var pos = new PosFixture())
            {
                var processor = new RequestProcessor();
                processor.OpenConnection("", "tests");
                string ticket = processor.BeginSession("Computer Name=localhost;Company Data=" + pos.StoreFile + ";Version=12");
                System.Func<string, XElement> page = iterator => XDocument.Parse(processor.ProcessRequest(ticket, "<?xml version=\"1.0\"?><?qbposxml version=\"3.0\"?><QBPOSXML><QBPOSXMLMsgsRq onError=\"stopOnError\"><ItemInventoryQueryRq " + iterator + "><MaxReturned>4</MaxReturned></ItemInventoryQueryRq></QBPOSXMLMsgsRq></QBPOSXML>")).Root.Element("QBPOSXMLMsgsRs").Element("ItemInventoryQueryRs");

                XElement first = page("iterator=\"Start\""), second = page("iterator=\"Continue\" iteratorID=\"" + first.Attribute("iteratorID").Value + "\"");
                processor.EndSession(ticket);

                Assert.Equal(new[] { "3", "0" }, new[] { first, second }.Select(p => p.Attribute("iteratorRemainingCount").Value));
                Assert.Equal(pos.Store.Elements("ItemInventoryRet").Select(i => i.Element("ALU").Value), new[] { first, second }.SelectMany(p => p.Elements("ItemInventoryRet")).Select(i => i.Element("ALU").Value));
            }
        }
    }
}
