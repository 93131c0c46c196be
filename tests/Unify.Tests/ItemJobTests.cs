using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using UnifyController;
using UnifyDTO.Request;
using UnifyDTO.Response;
using UnifyUtility;
using Xunit;

namespace UnifyTests
{
    public class ItemJobTests
    {
        private const string Sales = "80000007-1705327200", Cogs = "80000008-1705327200", Asset = "80000004-1705327200", Supplies = "80000009-1705327200";

        private static ExtensionResponse Job(string method, QBDPostRequest request)
        {
            return new ExtensionResponse { MethodName = method, RequestData = CommonUtility.covertObjectToJson(request) };
        }

        private static QBDPostRequest Orders(object detail)
        {
            return new QBDPostRequest { ProfileID = 1, TransactionToCreate = new List<OrderPostRequest> { new OrderPostRequest { OrderID = "1001", OrderPostDetail = CommonUtility.covertObjectToJson(detail) } } };
        }

        private static XElement Item(DesktopFixture desktop, string name)
        {
            return desktop.Company.Elements().Single(e => e.Name.LocalName.StartsWith("Item") && (string)e.Element("Name") == name);
        }

        private static QBDSyncItem Sync(DesktopFixture desktop, string name, string type, long key)
        {
            XElement item = Item(desktop, name);
            return new QBDSyncItem { StoreItemPrimaryKey = key, ListID = item.Element("ListID").Value, Editsequence = item.Element("EditSequence").Value, ItemType = type, ExpensessAccount = Supplies };
        }

        private static string AddTxn(DesktopFixture desktop, string kind)
        {
            XElement rs = desktop.Request("<" + kind + "AddRq><" + kind + "Add><CustomerRef><FullName>Ada Lovelace</FullName></CustomerRef><" + kind + "LineAdd><ItemRef><FullName>Widget</FullName></ItemRef><Quantity>2</Quantity></" + kind + "LineAdd></" + kind + "Add></" + kind + "AddRq>");
            return rs.Descendants("TxnID").Single().Value;
        }

        [Fact]
        public void CreateItemAddsTheNewItemsAndPostsThemBack()
        {
            using (var desktop = new DesktopFixture())
            {
                QBDPostRequest request = Orders(new List<CreateItemDetail>
                {
                    new CreateItemDetail { ItemFullName = "Sprocket", ItemNameComeFromUnify = "sprocket-1", Rate = "12.5", Cost = "6", Quantity = "40", ItemDescription = "Brass sprocket", InventorySiteId = "", BinLocation = "", StoreItemPrimaryKey = "501", ProfileID = 1 },
                    new CreateItemDetail { ItemFullName = "Widget", ItemNameComeFromUnify = "widget-1", Rate = "20", Quantity = "1", InventorySiteId = "", BinLocation = "", StoreItemPrimaryKey = "502", ProfileID = 1 },
                });
                request.ItemSetting = new ItemPostSetting { QBProductType = "Inventory", IncomeAccount = Sales, ExpenseAccount = Cogs, AssetAccountId = Asset, IsTaxable = true };

                desktop.Run(Job("CreateItem", request));

                var posted = CommonUtility.convertJsonToObject<List<QBDItemResponse>>(Assert.Single(desktop.Results("CreateItem")).RequestData);
                XElement sprocket = Item(desktop, "Sprocket");
                QBDItemResponse created = posted.Single(i => i.StoreItemPrimaryKey == "501");
                Assert.True(created.Status);
                Assert.Equal(sprocket.Element("ListID").Value, created.ListID);
                Assert.Equal("sprocket-1", created.ItemNameComeFromUnify);
                Assert.Equal("ItemInventoryRet", sprocket.Name.LocalName);
                Assert.Equal(new[] { 12.5, 6, 40 }, new[] { "SalesPrice", "PurchaseCost", "QuantityOnHand" }.Select(f => double.Parse(sprocket.Element(f).Value, CultureInfo.InvariantCulture)));
                Assert.Equal("Brass sprocket", sprocket.Element("SalesDesc").Value);
                Assert.Equal(new[] { "Sales", "Cost of Goods Sold", "Inventory Asset", "Tax" }, new[] { "IncomeAccountRef", "COGSAccountRef", "AssetAccountRef", "SalesTaxCodeRef" }.Select(f => sprocket.Element(f).Element("FullName").Value));

                // An item whose name is taken is reported as not created, with QuickBooks' reason.
                QBDItemResponse refused = posted.Single(i => i.StoreItemPrimaryKey == "502");
                Assert.False(refused.Status);
                Assert.Contains("\"Widget\" of the list element is already in use", refused.Message);
                Assert.Equal("19.99", Item(desktop, "Widget").Element("SalesPrice").Value);
            }
        }

        [Fact]
        public void CreateItemSendsEachOrdersItemsOnceAndPostsOneResultForEach()
        {
            using (var desktop = new DesktopFixture())
            {
                QBDPostRequest request = Orders(new List<CreateItemDetail>
                {
                    new CreateItemDetail { ItemFullName = "Anchor", ItemNameComeFromUnify = "anchor-1", Rate = "40", InventorySiteId = "", StoreItemPrimaryKey = "701" },
                    new CreateItemDetail { ItemFullName = "Buoy", ItemNameComeFromUnify = "buoy-1", Rate = "15", InventorySiteId = "", StoreItemPrimaryKey = "702" },
                });
                request.TransactionToCreate.Add(new OrderPostRequest { OrderID = "1002", OrderPostDetail = CommonUtility.covertObjectToJson(new List<CreateItemDetail>
                {
                    new CreateItemDetail { ItemFullName = "Chain", ItemNameComeFromUnify = "chain-1", Rate = "9", InventorySiteId = "", StoreItemPrimaryKey = "703" },
                    new CreateItemDetail { ItemFullName = "Davit", ItemNameComeFromUnify = "davit-1", Rate = "120", InventorySiteId = "", StoreItemPrimaryKey = "704" },
                }) });
                request.ItemSetting = new ItemPostSetting { QBProductType = "Service", IncomeAccount = Sales };

                desktop.Run(Job("CreateItem", request));

                var posted = CommonUtility.convertJsonToObject<List<QBDItemResponse>>(Assert.Single(desktop.Results("CreateItem")).RequestData);
                Assert.All(posted, i => Assert.True(i.Status, i.Message));
                Assert.Equal(new[] { "701", "702", "703", "704" }, posted.Select(i => i.StoreItemPrimaryKey));
                Assert.Equal(new[] { "anchor-1", "buoy-1", "chain-1", "davit-1" }, posted.Select(i => i.ItemNameComeFromUnify));
                Assert.Equal(posted.Select(i => i.ListID), new[] { "Anchor", "Buoy", "Chain", "Davit" }.Select(n => Item(desktop, n).Element("ListID").Value));
            }
        }

        [Fact]
        public void CreateItemPostsEachResultForItsOwnLineWhenALineSendsNoRequest()
        {
            using (var desktop = new DesktopFixture())
            {
                QBDPostRequest request = Orders(new List<CreateItemDetail>
                {
                    new CreateItemDetail { ItemFullName = "Kettle", ItemNameComeFromUnify = "kettle-1", Rate = "30", InventorySiteId = "", StoreItemPrimaryKey = "801" },
                    new CreateItemDetail { ItemFullName = "Ladle", ItemNameComeFromUnify = "ladle-1", Rate = "8", InventorySiteId = "", StoreItemPrimaryKey = "802" },
                    new CreateItemDetail { ItemFullName = "Widget", ItemNameComeFromUnify = "widget-1", Rate = "20", InventorySiteId = "", StoreItemPrimaryKey = "803" },
                    new CreateItemDetail { ItemFullName = "Mug", ItemNameComeFromUnify = "mug-1", Rate = "6", InventorySiteId = "", StoreItemPrimaryKey = "804" },
                });
                request.ItemSetting = new ItemPostSetting { QBProductType = "Service", IncomeAccount = Sales };
                // Kettle's product type is one no item is made for; Ladle's setting has none, so its request fails to build.
                request.TransactionToCreate[0].ItemInventory = new List<OrderInventoryItem>
                {
                    new OrderInventoryItem { ItemFullName = "Kettle", CreateItemPreferredSetting = new ItemPostSetting { QBProductType = "Bundle" } },
                    new OrderInventoryItem { ItemFullName = "Ladle", CreateItemPreferredSetting = new ItemPostSetting() },
                };

                desktop.Run(Job("CreateItem", request));

                var posted = CommonUtility.convertJsonToObject<List<QBDItemResponse>>(Assert.Single(desktop.Results("CreateItem")).RequestData);
                Assert.Equal(new[] { "802|False|ladle-1|Ladle", "803|False|widget-1|Widget", "804|True|mug-1|Mug" }, posted.Select(i => i.StoreItemPrimaryKey + "|" + i.Status + "|" + i.ItemNameComeFromUnify + "|" + i.FullName));
                Assert.Equal("ItemServiceRet", Item(desktop, "Mug").Name.LocalName);
            }
        }

        [Fact]
        public void CreateItemTakesAnItemsOwnSettingOverTheProfiles()
        {
            using (var desktop = new DesktopFixture())
            {
                QBDPostRequest request = Orders(new List<CreateItemDetail>
                {
                    new CreateItemDetail { ItemFullName = "Delivery", Rate = "15", InventorySiteId = "", StoreItemPrimaryKey = "601" },
                    new CreateItemDetail { ItemFullName = "Gift Certificates", Rate = "25", InventorySiteId = "", StoreItemPrimaryKey = "602" },
                });
                request.ItemSetting = new ItemPostSetting { QBProductType = "Inventory", IncomeAccount = Sales, ExpenseAccount = Cogs, AssetAccountId = Asset };
                request.TransactionToCreate[0].ItemInventory = new List<OrderInventoryItem>
                {
                    new OrderInventoryItem { ItemFullName = "Delivery", CreateItemPreferredSetting = new ItemPostSetting { QBProductType = "Service", IncomeAccount = Sales } },
                };

                desktop.Run(Job("CreateItem", request));

                Assert.All(CommonUtility.convertJsonToObject<List<QBDItemResponse>>(Assert.Single(desktop.Results("CreateItem")).RequestData), i => Assert.True(i.Status));
                XElement delivery = Item(desktop, "Delivery"), gift = Item(desktop, "Gift Certificates");
                Assert.Equal("ItemServiceRet", delivery.Name.LocalName);
                Assert.Equal("15", delivery.Element("SalesOrPurchase").Element("Price").Value);
                Assert.Equal("Non", delivery.Element("SalesTaxCodeRef").Element("FullName").Value);
                // "Gift Certificates" is always a non-inventory item, whatever the setting says.
                Assert.Equal("ItemNonInventoryRet", gift.Name.LocalName);
                Assert.Equal("25", gift.Element("SalesAndPurchase").Element("SalesPrice").Value);
            }
        }

        [Fact]
        public void SyncItemPriceSetsEachKindOfItemsPrice()
        {
            using (var desktop = new DesktopFixture())
            {
                QBDSyncItem widget = Sync(desktop, "Widget", "Inventory", 1), installation = Sync(desktop, "Installation", "Service", 2), wrap = Sync(desktop, "Gift Wrap", "Non-Inventory", 3);
                widget.Price = 24.99;
                widget.ExpensessAccount = Cogs;
                installation.Price = 80;
                installation.ItemOrType = "SalesOrPurchase";
                wrap.Price = 5.25;
                var request = new QBDPostRequest { ProfileID = 1, ItemSyncType = 1, ItemToSync = new List<QBDSyncItem> { widget, installation, wrap, new QBDSyncItem { StoreItemPrimaryKey = 4, Price = 1 } } };

                desktop.Run(Job("SyncItem", request));

                var posted = CommonUtility.convertJsonToObject<List<SyncItemResponse>>(Assert.Single(desktop.Results("SyncItem")).RequestData);
                Assert.Equal(new[] { "Success", "Success", "Success", "Failed" }, posted.Select(p => p.Status));
                Assert.Equal(new[] { 24.99, 80, 5.25 }, posted.Take(3).Select(p => p.Price));
                Assert.Equal("Required field Listid not found to sync item", posted[3].SyncError);
                Assert.Equal("24.99", Item(desktop, "Widget").Element("SalesPrice").Value);
                Assert.Equal("80", Item(desktop, "Installation").Element("SalesOrPurchase").Element("Price").Value);
                Assert.Equal("5.25", Item(desktop, "Gift Wrap").Element("SalesOrPurchase").Element("Price").Value);
                Assert.Equal(Item(desktop, "Widget").Element("EditSequence").Value, posted[0].Editsequence);
            }
        }

        [Fact]
        public void SyncItemQuantityAdjustsTheStockByTheDifference()
        {
            using (var desktop = new DesktopFixture())
            {
                QBDSyncItem widget = Sync(desktop, "Widget", "Inventory", 1);
                widget.Quantity = 150;
                widget.QBQtyOnHand = 120;
                var request = new QBDPostRequest { ProfileID = 1, ItemSyncType = 2, ItemToSync = new List<QBDSyncItem> { widget } };

                desktop.Run(Job("SyncItem", request));

                SyncItemResponse posted = Assert.Single(CommonUtility.convertJsonToObject<List<SyncItemResponse>>(Assert.Single(desktop.Results("SyncItem")).RequestData));
                Assert.Equal("Success", posted.Status);
                Assert.Equal(150, posted.Quantity);
                XElement adjustment = desktop.Company.Element("InventoryAdjustmentRet");
                Assert.Equal("Office Supplies", adjustment.Element("AccountRef").Element("FullName").Value);
                XElement line = adjustment.Element("InventoryAdjustmentLineRet");
                Assert.Equal("Widget", line.Element("ItemRef").Element("FullName").Value);
                Assert.Equal("30", line.Descendants("QuantityDifference").Single().Value);
                Assert.Equal("150", Item(desktop, "Widget").Element("QuantityOnHand").Value);
            }
        }

        [Fact]
        public void SyncItemBothRetriesAnOutOfDateEditSequenceAndTellsWhichHalfFailed()
        {
            using (var desktop = new DesktopFixture())
            {
                QBDSyncItem widget = Sync(desktop, "Widget", "Inventory", 1), wrap = Sync(desktop, "Gift Wrap", "Non-Inventory", 2);
                widget.Editsequence = "1";
                widget.Price = 21;
                widget.Quantity = 100;
                widget.QBQtyOnHand = 120;
                wrap.ItemOrType = "SalesOrPurchase";
                wrap.Price = 6;
                wrap.ExpensessAccount = "8000FFFF-1705327200";
                var request = new QBDPostRequest { ProfileID = 1, ItemSyncType = 3, ItemToSync = new List<QBDSyncItem> { widget, wrap } };

                desktop.Run(Job("SyncItem", request));

                var posted = CommonUtility.convertJsonToObject<List<SyncItemResponse>>(Assert.Single(desktop.Results("SyncItem")).RequestData);
                Assert.Equal(new[] { "Success", "Success" }, posted.Select(p => p.Status));
                Assert.Equal(new[] { 3, 1 }, posted.Select(p => p.SyncType));
                Assert.Equal(new[] { 21.0, 6.0 }, posted.Select(p => p.Price));
                Assert.Equal(100, posted[0].Quantity);
                Assert.Equal("21", Item(desktop, "Widget").Element("SalesPrice").Value);
                Assert.Equal("100", Item(desktop, "Widget").Element("QuantityOnHand").Value);
                // The wrap's adjustment names an account the company doesn't have: its price is synced, its quantity not.
                Assert.StartsWith("Price Synch Successfully but error while sync Quantity.There is an invalid reference to QuickBooks Account \"8000FFFF-1705327200\"", posted[1].SyncError);
            }
        }

        [Fact]
        public void OpenTransactionPostsThatTheTransactionsWereOpened()
        {
            using (var desktop = new DesktopFixture())
            {
                string invoice = AddTxn(desktop, "Invoice");
                var open = new List<OpenTransaction> { new OpenTransaction { TransactionID = invoice, TransactionType = "INVOICE" } };

                var job = Job("OpenTransaction", Orders(open));
                desktop.Run(job);

                ExtensionResponse posted = Assert.Single(desktop.Results("OpenTransaction"));
                Assert.Equal(job.RequestID, posted.RequestID);
                Assert.StartsWith("Successfully posted open transaction response from QuickBooks to ", CommonUtility.Ballonmsg);
                Assert.Equal(invoice, desktop.Company.Element("InvoiceRet").Element("TxnID").Value);

                // A transaction QuickBooks can't find is not posted as opened.
                desktop.Run(Job("OpenTransaction", Orders(new List<OpenTransaction> { new OpenTransaction { TransactionID = "FFFF-1705327200", TransactionType = "INVOICE" } })));
                Assert.Single(desktop.Results("OpenTransaction"));
                Assert.Equal("Error while Open Transaction QuickBooks to QuickBooks", CommonUtility.Ballonmsg);
            }
        }

        [Fact]
        public void DeleteTransactionVoidsOrDeletesEachByItsType()
        {
            using (var desktop = new DesktopFixture())
            {
                string invoice = AddTxn(desktop, "Invoice"), order = AddTxn(desktop, "SalesOrder");
                var request = new QBDPostRequest
                {
                    ProfileID = 1,
                    TransactionToDelete = new List<TransactionDetail>
                    {
                        new TransactionDetail { OrderID = "1", QBDTransactionId = invoice, QBDTransactionNumber = "7", QBDTransactionType = "Invoice" },
                        new TransactionDetail { OrderID = "2", QBDTransactionId = order, QBDTransactionNumber = "8", QBDTransactionType = "Sales Order" },
                        new TransactionDetail { OrderID = "3", QBDTransactionId = "FFFF-1", QBDTransactionNumber = "9", QBDTransactionType = "Invoice" },
                        new TransactionDetail { OrderID = "4", QBDTransactionId = invoice, QBDTransactionNumber = "7", QBDTransactionType = "Estimate" },
                        new TransactionDetail { OrderID = "5", QBDTransactionId = invoice, QBDTransactionNumber = "7" },
                    },
                };

                desktop.Run(Job("DeleteTransaction", request));

                var posted = CommonUtility.convertJsonToObject<List<QBDOrderTransactionResponse>>(Assert.Single(desktop.Results("DeleteTransaction")).RequestData);
                Assert.Equal(new[] { "1", "2", "3", "4", "5" }, posted.Select(p => p.OrderID));
                // A transaction whose void or delete throws (here: no type) is not synced.
                Assert.Equal(new[] { true, true, false, false, false }, posted.Select(p => p.IsSynced));
                Assert.Equal("Invoice # 7 void from QuickBooks", posted[0].QBDTransactionMessage);
                Assert.Equal("Sales Order # 8 deleted from QuickBooks", posted[1].QBDTransactionMessage);
                Assert.Equal("Voiding QuickBooks Transaction failed due to Object \"FFFF-1\" specified in the request cannot be found.  ", posted[2].QBDTransactionMessage);
                Assert.Equal("No such trasaction type found", posted[3].QBDTransactionMessage);
                XElement voided = desktop.Company.Element("InvoiceRet");
                Assert.Equal(invoice, voided.Element("TxnID").Value);
                Assert.Equal("0.00", voided.Element("TotalAmount").Value);
                Assert.StartsWith("VOID:", voided.Element("Memo").Value);
                Assert.Null(desktop.Company.Element("SalesOrderRet"));
            }
        }

        [Theory]
        [InlineData("modalDialog", "CreateItem", "QUICKBOOKS_CONNECTION_ERROR_MODAL_BOX")]
        [InlineData("modalDialog", "DeleteTransaction", "QUICKBOOKS_CONNECTION_ERROR_MODAL_BOX")]
        [InlineData("noAutoLogin", "SyncItem", "QUICKBOOKS_CONNECTION_ERROR_DUE_PERMISSION_FOR_AUTOLOGIN")]
        [InlineData("notRunning", "DeleteTransaction", "QUICKBOOKS_CONNECTION_ERROR")]
        public void AJobQuickBooksRefusesAsksTheServiceToShowWhy(string state, string method, string code)
        {
            using (var desktop = new DesktopFixture())
            {
                var item = Orders(new List<CreateItemDetail> { new CreateItemDetail { ItemFullName = "Sprocket", Rate = "1", InventorySiteId = "" } });
                item.ItemSetting = new ItemPostSetting { QBProductType = "Service" };
                var requests = new Dictionary<string, QBDPostRequest>
                {
                    { "CreateItem", item },
                    { "SyncItem", new QBDPostRequest { ItemSyncType = 3, ItemToSync = new List<QBDSyncItem> { Sync(desktop, "Widget", "Inventory", 1) } } },
                    { "DeleteTransaction", new QBDPostRequest { TransactionToDelete = new List<TransactionDetail> { new TransactionDetail { QBDTransactionId = AddTxn(desktop, "Invoice"), QBDTransactionType = "Invoice" } } } },
                };
                XDocument company = XDocument.Load(desktop.CompanyFile);
                company.Root.SetAttributeValue("refuse", state);
                company.Save(desktop.CompanyFile);

                Assert.Null(desktop.Run(Job(method, requests[method])));

                Assert.Equal(code, Assert.Single(desktop.Results("ShowMessageOnUnify")).RequestData);
                Assert.Empty(desktop.Results(method));
                var texts = new Dictionary<string, string>
                {
                    { "modalDialog", ExtensionController.MSG_QUICKBOOKS_CONNECTION_ERROR_MODAL_BOX },
                    { "noAutoLogin", ExtensionController.MSG_QUICKBOOKS_CONNECTION_ERROR_DUE_PERMISSION_FOR_AUTOLOGIN },
                    { "notRunning", ExtensionController.MSG_QUICKBOOKS_CONNECTION_ERROR },
                };
                // The balloon says what to do; a QuickBooks that can't be started gets the job's own error text.
                Assert.Equal(state == "notRunning" ? "Error while Delete transaction to QuickBooks" : texts[state], CommonUtility.Ballonmsg);
                Assert.Equal(company.ToString(), XDocument.Load(desktop.CompanyFile).ToString());

                var check = new ExtensionController { deleShowBallonIcon = s => { } }.CheckConnectionWithQuickBook();
                Assert.False(check.Status);
                Assert.Equal(texts[state], check.Message);
            }
        }
    }
}
