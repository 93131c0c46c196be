using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using UnifyController;
using UnifyDAO;
using UnifyDTO.Common;
using UnifyDTO.Request;
using UnifyDTO.Response;
using UnifyUtility;
using Xunit;

namespace UnifyTests
{
    public class PurchaseJobTests
    {
        [Fact]
        public void CreateBillPostsBackTheTxnIDOfABillWithBothLines()
        {
            using (var desktop = new DesktopFixture())
            {
                var bill = new BillAddRq();
                bill.BillAdd.VendorRef.FullName = "Acme Wholesale";
                bill.BillAdd.RefNumber = "B-100";
                bill.BillAdd.ExpenseLineAdd.Add(new ExpenseLineAdds { AccountRef = new ObjectRef { FullName = "Office Supplies" }, Amount = "42.50" });
                bill.BillAdd.ItemLineAdd.Add(new ItemLineAdds { ItemRef = new ObjectRef { FullName = "Widget" }, Quantity = "5" });

                desktop.Run(Job("CreateBill", bill));

                QBDOrderTransactionResponse posted = Posted(desktop, "CreateBill");
                Assert.True(posted.IsSynced, posted.QBDTransactionMessage);
                Assert.Equal("1001", posted.OrderID);
                XElement stored = desktop.Company.Elements("BillRet").Single(b => b.Element("TxnID").Value == posted.QBDTransactioID);
                Assert.Equal("B-100", posted.QBDTransactionNumber);
                Assert.Equal("Acme Wholesale", stored.Element("VendorRef").Element("FullName").Value);
                Assert.Equal("Office Supplies", stored.Element("ExpenseLineRet").Element("AccountRef").Element("FullName").Value);
                Assert.Equal("40.00", stored.Element("ItemLineRet").Element("Amount").Value);
                Assert.Equal("82.50", stored.Element("AmountDue").Value);
            }
        }

        [Fact]
        public void CreatePaymentPostsBackThePaymentAndItsTotal()
        {
            using (var desktop = new DesktopFixture())
            {
                var payment = new ReceivePaymentAddRq { ReceivePaymentAdd = new ReceivePaymentAdd
                {
                    CustomerRef = new CustomerRef { FullName = "Ada Lovelace" },
                    RefNumber = "P-7",
                    TotalAmount = "150.00",
                    PaymentMethodRef = new PaymentMethodRef { FullName = "Check" },
                    DepositToAccountRef = new DepositToAccountRef { FullName = "Undeposited Funds" },
                } };

                desktop.Run(Job("CreatePayment", payment));

                QBDOrderTransactionResponse posted = Posted(desktop, "CreatePayment");
                Assert.True(posted.IsSynced, posted.QBDTransactionMessage);
                Assert.Equal(150.0, posted.QBDTrasactionTotal);
                XElement stored = desktop.Company.Elements("ReceivePaymentRet").Single(p => p.Element("TxnID").Value == posted.QBDTransactioID);
                Assert.Equal("P-7", stored.Element("RefNumber").Value);
                Assert.Equal("Ada Lovelace", stored.Element("CustomerRef").Element("FullName").Value);
                Assert.Equal("Check", stored.Element("PaymentMethodRef").Element("FullName").Value);
            }
        }

        [Fact]
        public void CreateDepositPostsBackTheDepositWithItsTotal()
        {
            using (var desktop = new DesktopFixture())
            {
                var deposit = new DepositAddRq { DepositAdd = new DepositAdd
                {
                    DepositToAccountRef = new DepositToAccountRef { FullName = "Checking" },
                    Memo = "Settlement 42",
                    DepositLineAdd = new List<DepositLineAdds>
                    {
                        new DepositLineAdds { EntityRef = new EntityRef { FullName = "Ada Lovelace" }, AccountRef = new AccountRef { FullName = "Sales" }, Amount = "200.00" },
                        new DepositLineAdds { AccountRef = new AccountRef { FullName = "Sales" }, Amount = "50.25" },
                    },
                } };

                desktop.Run(Job("CreateDeposit", deposit));

                QBDOrderTransactionResponse posted = Posted(desktop, "CreateDeposit");
                Assert.True(posted.IsSynced, posted.QBDTransactionMessage);
                Assert.Equal(250.25, posted.QBDTrasactionTotal);
                XElement stored = desktop.Company.Elements("DepositRet").Single(d => d.Element("TxnID").Value == posted.QBDTransactioID);
                Assert.Equal("Checking", stored.Element("DepositToAccountRef").Element("FullName").Value);
                Assert.Equal(2, stored.Elements("DepositLineRet").Count());
                Assert.Equal("250.25", stored.Element("DepositTotal").Value);
            }
        }

        [Fact]
        public void CreatePurchaseOrderPostsBackTheOrderWithItsLines()
        {
            using (var desktop = new DesktopFixture())
            {
                var order = new PurchaseOrderAddRq();
                order.PurchaseOrderAdd.VendorRef = new VendorRef { FullName = "Acme Wholesale" };
                order.PurchaseOrderAdd.RefNumber = "PO-9";
                order.PurchaseOrderAdd.PurchaseOrderLineAddList = new PurchaseOrderLineAddList { PurchaseOrderLineAdd = new List<PurchaseOrderLineAdds>
                {
                    new PurchaseOrderLineAdds { ItemRef = new ItemRef { FullName = "Widget" }, Quantity = "10" },
                    new PurchaseOrderLineAdds { ItemRef = new ItemRef { FullName = "Consulting" }, Quantity = "2", Rate = "55.00" },
                } };

                desktop.Run(Job("CreatePurchaseOrder", order));

                QBDOrderTransactionResponse posted = Posted(desktop, "CreatePurchaseOrder");
                Assert.True(posted.IsSynced, posted.QBDTransactionMessage);
                Assert.Equal("PO-9", posted.QBDTransactionNumber);
                XElement stored = desktop.Company.Elements("PurchaseOrderRet").Single(p => p.Element("TxnID").Value == posted.QBDTransactioID);
                Assert.Equal(new[] { "Widget", "Consulting" }, stored.Elements("PurchaseOrderLineRet").Select(l => l.Element("ItemRef").Element("FullName").Value));
                Assert.Equal("190.00", stored.Element("TotalAmount").Value);
            }
        }

        [Fact]
        public void CreateAccountPostsBackTheCreatedAndTheFoundAccounts()
        {
            using (var desktop = new DesktopFixture())
            {
                var request = new QBDPostRequest { TransactionAccounts = new List<AccountAddRq>
                {
                    new AccountAddRq { AccountRef = new ObjectRef { FullName = "Marketplace Fees" }, AccountType = "Expense" },
                    new AccountAddRq { AccountRef = new ObjectRef { FullName = "Checking" }, AccountType = "Bank" },
                } };

                desktop.Run(new ExtensionResponse { MethodName = "CreateAccount", RequestData = CommonUtility.covertObjectToJson(request) });

                var accounts = CommonUtility.convertJsonToObject<List<QBDOtherDataResponse>>(Assert.Single(desktop.Results("CreateAccount")).RequestData);
                XElement fees = desktop.Company.Elements("AccountRet").Single(a => a.Element("Name").Value == "Marketplace Fees");
                Assert.Equal("Expense", fees.Element("AccountType").Value);
                Assert.Equal(new[] { fees.Element("ListID").Value, "80000001-1705327200" }, accounts.Select(a => a.ListID));
                Assert.Equal(new[] { "Expense", "Bank" }, accounts.Select(a => a.Param));
            }
        }

        [Fact]
        public void CreateJournalPostsBackTheEntryWithItsDebitAndCreditLines()
        {
            using (var desktop = new DesktopFixture())
            {
                var journal = new JournalEntryAdd
                {
                    JournalEntryId = "J-1",
                    TxnDate = "2024-03-01",
                    RefNumber = "JE-1",
                    CustomerRef = new ObjectRef { FullName = "Ada Lovelace" },
                    LineItemList = new List<JournalLineItem>
                    {
                        new JournalLineItem { AccountDetail = new AccountAddRq { AccountRef = new ObjectRef { FullName = "Checking" }, AccountType = "Bank" }, Amount = 100, IsDebitNote = true },
                        new JournalLineItem { AccountDetail = new AccountAddRq { AccountRef = new ObjectRef { FullName = "Marketplace Fees" }, AccountType = "Expense" }, Amount = 100, Memo = "Fees" },
                    },
                };
                var request = new QBDPostRequest { TransactionToCreateJounral = new List<JournalEntryAdd> { journal } };

                desktop.Run(new ExtensionResponse { MethodName = "CreateJournal", RequestData = CommonUtility.covertObjectToJson(request) });

                QBDOrderTransactionResponse posted = Posted(desktop, "CreateJournal");
                Assert.True(posted.IsSynced, posted.QBDTransactionMessage);
                Assert.Equal("J-1", posted.OrderID);
                XElement stored = desktop.Company.Elements("JournalEntryRet").Single(j => j.Element("TxnID").Value == posted.QBDTransactioID);
                Assert.Equal("2024-03-01", stored.Element("TxnDate").Value);
                Assert.Equal("Checking", stored.Element("JournalDebitLine").Element("AccountRef").Element("FullName").Value);
                Assert.Equal("Marketplace Fees", stored.Element("JournalCreditLine").Element("AccountRef").Element("FullName").Value);
                Assert.Equal("Ada Lovelace", stored.Element("JournalCreditLine").Element("EntityRef").Element("FullName").Value);
                Assert.Equal("Expense", desktop.Company.Elements("AccountRet").Single(a => a.Element("Name").Value == "Marketplace Fees").Element("AccountType").Value);
            }
        }

        [Fact]
        public void ABillMarkedPaidIsPaidInFullByCheckFromTheConfiguredBank()
        {
            using (var desktop = new DesktopFixture())
            {
                var bill = new BillAddRq();
                bill.BillAdd.VendorRef.FullName = "Acme Wholesale";
                bill.BillAdd.DueDate = "2024-04-01";
                bill.BillAdd.ExpenseLineAdd.Add(new ExpenseLineAdds { AccountRef = new ObjectRef { FullName = "Office Supplies" }, Amount = "64.00" });
                var paid = new ExpenseAndFessPostSettings { MarkBillPaid = true, BillPaymentMethod = "Bank", BillPaymentDate = "Settlement End Date + 5 Days", DepositFromAccount = "80000001-1705327200" };

                desktop.Run(Job("CreateBill", bill, paid));

                QBDOrderTransactionResponse posted = Posted(desktop, "CreateBill");
                Assert.True(posted.IsSynced, posted.QBDTransactionMessage);
                string[] ids = posted.QBDTransactioID.Split(':');
                XElement check = desktop.Company.Elements("BillPaymentCheckRet").Single(c => c.Element("TxnID").Value == ids[1]);
                Assert.Equal(ids[0], desktop.Company.Elements("BillRet").Single().Element("TxnID").Value);
                Assert.Equal(ids[0], check.Element("AppliedToTxnRet").Element("TxnID").Value);
                Assert.Equal("64.00", check.Element("AppliedToTxnRet").Element("PaymentAmount").Value);
                Assert.Equal("Checking", check.Element("BankAccountRef").Element("FullName").Value);
                Assert.Equal("2024-04-06", check.Element("TxnDate").Value);
                Assert.EndsWith(":Check", posted.QBDTransactionType);
            }
        }

        [Fact]
        public void ABillWhoseCardPaymentFailsStaysSyncedAndTellsWhyThePaymentFailed()
        {
            using (var desktop = new DesktopFixture())
            {
                var bill = new BillAddRq();
                bill.BillAdd.VendorRef.FullName = "Acme Wholesale";
                bill.BillAdd.DueDate = "2024-04-01";
                bill.BillAdd.ExpenseLineAdd.Add(new ExpenseLineAdds { AccountRef = new ObjectRef { FullName = "Office Supplies" }, Amount = "64.00" });
                var paid = new ExpenseAndFessPostSettings { MarkBillPaid = true, BillPaymentMethod = "CreditCard", BillPaymentDate = "Current Date", DepositFromAccount = "80000099-1705327200" };

                desktop.Run(Job("CreateBill", bill, paid));

                QBDOrderTransactionResponse posted = Posted(desktop, "CreateBill");
                Assert.True(posted.IsSynced);
                Assert.Equal(desktop.Company.Elements("BillRet").Single().Element("TxnID").Value, posted.QBDTransactioID);
                Assert.Contains(". Error while creating payment response. Error:There is an invalid reference to QuickBooks Account \"80000099-1705327200\"", posted.QBDTransactionMessage);
                Assert.Empty(desktop.Company.Elements("BillPaymentCreditCardRet"));
            }
        }

        [Fact]
        public void AVendorAndAccountsNamedButMissingAreCreatedWithTheTypeTheirTransactionNeeds()
        {
            using (var desktop = new DesktopFixture())
            {
                var bill = new BillAddRq();
                bill.BillAdd.VendorRef.FullName = "Harbor Freight";
                bill.BillAdd.APAccountRef.FullName = "Marketplace Payables";
                bill.BillAdd.ExpenseLineAdd.Add(new ExpenseLineAdds { AccountRef = new ObjectRef { FullName = "Office Supplies" }, Amount = "12.00" });
                var payment = new ReceivePaymentAddRq { ReceivePaymentAdd = new ReceivePaymentAdd
                {
                    CustomerRef = new CustomerRef { FullName = "Ada Lovelace" },
                    ARAccountRef = new ARAccountRef { FullName = "Marketplace Receivables" },
                    TotalAmount = "20.00",
                } };

                desktop.Run(Job("CreateBill", bill));
                desktop.Run(Job("CreatePayment", payment));

                Assert.True(Posted(desktop, "CreateBill").IsSynced, Posted(desktop, "CreateBill").QBDTransactionMessage);
                Assert.True(Posted(desktop, "CreatePayment").IsSynced, Posted(desktop, "CreatePayment").QBDTransactionMessage);
                Assert.Single(desktop.Company.Elements("VendorRet"), v => v.Element("Name").Value == "Harbor Freight");
                Func<string, string> type = name => desktop.Company.Elements("AccountRet").Single(a => a.Element("Name").Value == name).Element("AccountType").Value;
                Assert.Equal("AccountsPayable", type("Marketplace Payables"));
                Assert.Equal("AccountsReceivable", type("Marketplace Receivables"));
            }
        }

        [Fact]
        public void APurchaseOrderCreatesItsUnknownItemAndVendorAndPostsThemBack()
        {
            using (var desktop = new DesktopFixture())
            {
                const string cleat = "Stainless steel marine cleat 150mm";
                var order = new PurchaseOrderAddRq();
                order.PurchaseOrderAdd.VendorRef = new VendorRef { FullName = "Harbor Freight" };
                order.PurchaseOrderAdd.PurchaseOrderLineAddList = new PurchaseOrderLineAddList { PurchaseOrderLineAdd = new List<PurchaseOrderLineAdds>
                {
                    new PurchaseOrderLineAdds { ItemRef = new ItemRef { FullName = cleat }, Quantity = "4", Rate = "6.25" },
                } };
                var items = new ItemPostSetting { ProfileID = 3, QBProductType = "Non-Inventory", ExpenseAccount = "80000009-1705327200" };

                desktop.Run(Job("CreatePurchaseOrder", order, items: items));

                QBDOrderTransactionResponse posted = Posted(desktop, "CreatePurchaseOrder");
                Assert.True(posted.IsSynced, posted.QBDTransactionMessage);
                // A non-inventory item's name has at most 31 characters, so the item is made under a shorter name.
                XElement stored = desktop.Company.Elements("PurchaseOrderRet").Single(p => p.Element("TxnID").Value == posted.QBDTransactioID);
                string listID = stored.Element("PurchaseOrderLineRet").Element("ItemRef").Element("ListID").Value;
                XElement item = desktop.Company.Elements("ItemNonInventoryRet").Single(i => i.Element("ListID").Value == listID);
                Assert.StartsWith(item.Element("Name").Value, cleat);
                Assert.Equal(31, item.Element("Name").Value.Length);
                Assert.Equal("25.00", stored.Element("TotalAmount").Value);
                ExtensionResponse created = Assert.Single(desktop.Results("CreateItem"));
                Assert.Equal(1, created.TransactionType);
                Assert.Equal(listID, CommonUtility.convertJsonToObject<List<QBDItemResponse>>(created.RequestData).Single().ListID);
                var vendors = CommonUtility.convertJsonToObject<List<QBDVendorResponse>>(Assert.Single(desktop.Results("CreateVendor")).RequestData);
                Assert.Equal(desktop.Company.Elements("VendorRet").Single(v => v.Element("Name").Value == "Harbor Freight").Element("ListID").Value, vendors.Single().ListID);
            }
        }

        [Fact]
        public void AJournalForAnUnknownCustomerCreatesTheCustomer()
        {
            using (var desktop = new DesktopFixture())
            {
                var journal = new JournalEntryAdd
                {
                    JournalEntryId = "J-2",
                    TxnDate = "2024-03-02",
                    CustomerRef = new ObjectRef { FullName = "Grace Hopper" },
                    CurrencyRef = new ObjectRef { FullName = "Canadian Dollar" },
                    LineItemList = new List<JournalLineItem>
                    {
                        new JournalLineItem { AccountDetail = new AccountAddRq { AccountRef = new ObjectRef { FullName = "Checking" }, AccountType = "Bank" }, Amount = 30, IsDebitNote = true },
                        new JournalLineItem { AccountDetail = new AccountAddRq { AccountRef = new ObjectRef { FullName = "Sales" }, AccountType = "Income" }, Amount = 30 },
                    },
                };

                desktop.Run(new ExtensionResponse { MethodName = "CreateJournal", RequestData = CommonUtility.covertObjectToJson(new QBDPostRequest { TransactionToCreateJounral = new List<JournalEntryAdd> { journal } }) });

                QBDOrderTransactionResponse posted = Posted(desktop, "CreateJournal");
                Assert.True(posted.IsSynced, posted.QBDTransactionMessage);
                XElement graceRet = desktop.Company.Elements("CustomerRet").Single(c => c.Element("Name").Value == "Grace Hopper");
                Assert.Equal("Canadian Dollar", graceRet.Element("CurrencyRef").Element("FullName").Value);
                string grace = graceRet.Element("ListID").Value;
                Assert.Equal(grace, posted.CreatedCustomerList.Single().ListID);
                XElement stored = desktop.Company.Elements("JournalEntryRet").Single(j => j.Element("TxnID").Value == posted.QBDTransactioID);
                Assert.Equal(grace, stored.Element("JournalDebitLine").Element("EntityRef").Element("ListID").Value);
            }
        }

        [Fact]
        public void ABillQuickBooksRefusesIsPostedBackNotSyncedWithItsReason()
        {
            using (var desktop = new DesktopFixture())
            {
                var bill = new BillAddRq();
                bill.BillAdd.VendorRef.FullName = "Acme Wholesale";
                bill.BillAdd.ItemLineAdd.Add(new ItemLineAdds { ItemRef = new ObjectRef { FullName = "Sprocket" }, Quantity = "1" });

                desktop.Run(Job("CreateBill", bill));

                QBDOrderTransactionResponse posted = Posted(desktop, "CreateBill");
                Assert.False(posted.IsSynced);
                Assert.True(string.IsNullOrEmpty(posted.QBDTransactioID));
                Assert.Contains("\"Sprocket\"", posted.QBDTransactionMessage);
                Assert.Contains("does not exist", posted.QBDTransactionMessage);
                Assert.Empty(desktop.Company.Elements("BillRet"));
            }
        }

        [Fact]
        public void APaymentOrDepositQuickBooksRefusesIsPostedBackWithItsOrderAndReason()
        {
            using (var desktop = new DesktopFixture())
            {
                var payment = new ReceivePaymentAddRq { ReceivePaymentAdd = new ReceivePaymentAdd { TotalAmount = "10.00", DepositToAccountRef = new DepositToAccountRef { FullName = "Undeposited Funds" } } };
                var deposit = new DepositAddRq { DepositAdd = new DepositAdd { DepositLineAdd = new List<DepositLineAdds> { new DepositLineAdds { AccountRef = new AccountRef { FullName = "Sales" }, Amount = "5.00" } } } };

                desktop.Run(Job("CreatePayment", payment));
                desktop.Run(Job("CreateDeposit", deposit));

                foreach (var refused in new[] { Tuple.Create("CreatePayment", "CustomerRef"), Tuple.Create("CreateDeposit", "DepositToAccountRef") })
                {
                    QBDOrderTransactionResponse posted = Posted(desktop, refused.Item1);
                    Assert.False(posted.IsSynced);
                    Assert.Equal("1001", posted.OrderID);
                    Assert.Contains(refused.Item2, posted.QBDTransactionMessage);
                }
            }
        }

        [Fact]
        public void AnOrderWithAnEmptyVendorNameIsRefusedNotPostedToAnotherVendor()
        {
            using (var desktop = new DesktopFixture())
            {
                var order = new PurchaseOrderAddRq();
                order.PurchaseOrderAdd.VendorRef = new VendorRef { FullName = "" };
                order.PurchaseOrderAdd.PurchaseOrderLineAddList = new PurchaseOrderLineAddList { PurchaseOrderLineAdd = new List<PurchaseOrderLineAdds>
                {
                    new PurchaseOrderLineAdds { ItemRef = new ItemRef { FullName = "Widget" }, Quantity = "1" },
                } };

                desktop.Run(Job("CreatePurchaseOrder", order));

                QBDOrderTransactionResponse posted = Posted(desktop, "CreatePurchaseOrder");
                Assert.False(posted.IsSynced);
                Assert.Contains("Error While Creating Vendor", posted.QBDTransactionMessage);
                Assert.Empty(desktop.Company.Elements("PurchaseOrderRet"));
            }
        }

        [Fact]
        public void WhenQuickBooksCannotBeReachedEachJobAsksTheServiceToShowAMessage()
        {
            using (var desktop = new DesktopFixture())
            {
                CommonUtility.CompanyFileName = desktop.CompanyFile + ".missing";
                var jobs = new[]
                {
                    Job("CreateBill", new BillAddRq()),
                    Job("CreatePayment", new ReceivePaymentAddRq()),
                    Job("CreateDeposit", new DepositAddRq()),
                    Job("CreatePurchaseOrder", new PurchaseOrderAddRq()),
                    new ExtensionResponse { MethodName = "CreateAccount", RequestData = CommonUtility.covertObjectToJson(new QBDPostRequest { TransactionAccounts = new List<AccountAddRq> { new AccountAddRq { AccountRef = new ObjectRef { FullName = "Fees" }, AccountType = "Expense" } } }) },
                    new ExtensionResponse { MethodName = "CreateJournal", RequestData = CommonUtility.covertObjectToJson(new QBDPostRequest { TransactionToCreateJounral = new List<JournalEntryAdd> { new JournalEntryAdd { JournalEntryId = "J-3" } } }) },
                };

                foreach (ExtensionResponse job in jobs)
                {
                    Assert.Null(desktop.Run(job));
                    Assert.Empty(desktop.Results(job.MethodName));
                }

                var messages = desktop.Results("ShowMessageOnUnify").Select(r => r.RequestData).ToList();
                Assert.Equal(Enumerable.Repeat(messages[0], jobs.Length), messages);
            }
        }

        [Fact]
        public void AResultTheServiceRefusesIsKeptAsPendingAndReplayedWithoutASecondBill()
        {
            using (var desktop = new DesktopFixture())
            {
                var bill = new BillAddRq();
                bill.BillAdd.VendorRef.FullName = "Acme Wholesale";
                bill.BillAdd.ExpenseLineAdd.Add(new ExpenseLineAdds { AccountRef = new ObjectRef { FullName = "Office Supplies" }, Amount = "9.00" });
                ExtensionResponse job = Job("CreateBill", bill);
                job.RequestID = Guid.NewGuid().ToString();
                job.AppVersion = CommonUtility.Appversion ?? "";
                // The client disconnects first, so the service refuses the bill's result.
                desktop.Server.Queue(DesktopFixture.Client, "001", "{\"RequestID\":\"disc\",\"MethodName\":\"DisconnectQuickBooks\",\"AppVersion\":\"" + job.AppVersion + "\"}");
                desktop.Server.Queue(DesktopFixture.Client, "002", CommonUtility.covertObjectToJson(job));
                var controller = new ExtensionController { deleShowBallonIcon = s => { } };
                controller.GetReqest(DesktopFixture.Client, 1);

                var store = new ExtensionRequestDAO();
                Assert.Equal("Pending", store.getPendingRequest(job.RequestID).Status);
                Assert.Empty(desktop.Results("CreateBill"));
                string txnID = desktop.Company.Elements("BillRet").Single().Element("TxnID").Value;

                // Signed in again, the service offers the job again: the stored result goes back, and no second bill is made.
                Assert.True(controller.CheckAuthentication("demo", "demo123", 1, 0).Status);
                controller.GetReqest(DesktopFixture.Client, 1);

                Assert.Equal(txnID, Posted(desktop, "CreateBill").QBDTransactioID);
                Assert.Single(desktop.Company.Elements("BillRet"));
                Assert.Null(store.getPendingRequest(job.RequestID));
            }
        }

        /// <summary>
        /// A job for one transaction (order 1001) whose OrderPostDetail is the …AddRq as JSON.
        /// </summary>
        private static ExtensionResponse Job(string method, object add, ExpenseAndFessPostSettings expenses = null, ItemPostSetting items = null)
        {
            var request = new QBDPostRequest
            {
                TransactionToCreate = new List<OrderPostRequest> { new OrderPostRequest { OrderID = "1001", OrderPostDetail = CommonUtility.covertObjectToJson(add) } },
                ExpenseAndFeesSettings = expenses ?? new ExpenseAndFessPostSettings(),
                ItemSetting = items,
            };
            return new ExtensionResponse { MethodName = method, RequestData = CommonUtility.covertObjectToJson(request) };
        }

        private static QBDOrderTransactionResponse Posted(DesktopFixture desktop, string method)
        {
            return CommonUtility.convertJsonToObject<List<QBDOrderTransactionResponse>>(Assert.Single(desktop.Results(method)).RequestData).Single();
        }
    }
}
