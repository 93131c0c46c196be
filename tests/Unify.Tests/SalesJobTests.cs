using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using UnifyDTO;
using UnifyDTO.Request;
using UnifyDTO.Response;
using UnifyUtility;
using Xunit;

namespace UnifyTests
{
    public class SalesJobTests
    {
        private static ExtensionResponse Job(string method, object transaction, string orderId = "order-1")
        {
            CommonUtility.SearchAndDeleteTransaction = "";
            CommonUtility.SearchTransactionBy = "";
            CommonUtility.DoNotUseOtherField = false;
            var request = new QBDPostRequest
            {
                TransactionToCreate = new List<OrderPostRequest> { new OrderPostRequest { OrderID = orderId, OrderPostDetail = CommonUtility.covertObjectToJson(transaction) } },
                CustomerSetting = new CustomerPostSetting(),
                ItemSetting = new ItemPostSetting(),
                CreditmemoPostSettings = new CreditmemoPostSettings(),
                PaidTransactionSettings = new PaidTransactionSettings(),
            };
            return new ExtensionResponse { MethodName = method, RequestData = CommonUtility.covertObjectToJson(request) };
        }

        private static InvoiceLineAdds InvoiceLine(string item, string quantity)
        {
            var line = new InvoiceLineAdds { Quantity = quantity };
            line.ItemRef.FullName = item;
            return line;
        }

        private static QBDOrderTransactionResponse Posted(DesktopFixture desktop, string method)
        {
            return Assert.Single(CommonUtility.convertJsonToObject<List<QBDOrderTransactionResponse>>(Assert.Single(desktop.Results(method)).RequestData));
        }

        [Fact]
        public void CreateInvoicePostsTheTxnIDOfAnInvoiceWithBothLines()
        {
            using (var desktop = new DesktopFixture())
            {
                var invoice = new InvoiceAddRq();
                invoice.InvoiceAdd.CustomerRef.FullName = "Ada Lovelace";
                invoice.InvoiceAdd.InvoiceLineAdd.Add(InvoiceLine("Widget", "2"));
                invoice.InvoiceAdd.InvoiceLineAdd.Add(InvoiceLine("Consulting", "1"));

                Assert.True(desktop.Run(Job("CreateInvoice", invoice)).Status);

                var posted = Posted(desktop, "CreateInvoice");
                Assert.Equal("order-1", posted.OrderID);
                XElement stored = desktop.Company.Elements("InvoiceRet").Single(i => i.Element("TxnID").Value == posted.QBDTransactioID);
                Assert.Equal(new[] { "Widget", "Consulting" }, stored.Elements("InvoiceLineRet").Select(l => l.Element("ItemRef").Element("FullName").Value));
                Assert.Equal(stored.Element("RefNumber").Value, posted.QBDTransactionNumber);
            }
        }

        [Fact]
        public void CreateSalesReceiptPostsItsTxnIDAndTotal()
        {
            using (var desktop = new DesktopFixture())
            {
                var receipt = new { SalesReceiptAdd = new { CustomerRef = new { FullName = "Bob's Bakery" }, SalesReceiptLineAdd = new[] { new { ItemRef = new { FullName = "Widget" }, Quantity = "3" } } } };

                desktop.Run(Job("CreateSalesReceipt", receipt));

                var posted = Posted(desktop, "CreateSalesReceipt");
                XElement stored = desktop.Company.Elements("SalesReceiptRet").Single(r => r.Element("TxnID").Value == posted.QBDTransactioID);
                Assert.Equal("Bob's Bakery", stored.Element("CustomerRef").Element("FullName").Value);
                Assert.Equal(double.Parse(stored.Element("TotalAmount").Value, System.Globalization.CultureInfo.InvariantCulture), posted.QBDTrasactionTotal);
            }
        }

        [Fact]
        public void CreateSalesOrderPostsItsTxnID()
        {
            using (var desktop = new DesktopFixture())
            {
                var order = new { SalesOrderAdd = new { CustomerRef = new { FullName = "Ada Lovelace" }, SalesOrderLineAdd = new[] { new { ItemRef = new { FullName = "Installation" }, Quantity = "2" } } } };

                desktop.Run(Job("CreateSalesOrder", order));

                var posted = Posted(desktop, "CreateSalesOrder");
                XElement stored = desktop.Company.Elements("SalesOrderRet").Single(r => r.Element("TxnID").Value == posted.QBDTransactioID);
                Assert.Equal("Installation", stored.Element("SalesOrderLineRet").Element("ItemRef").Element("FullName").Value);
            }
        }

        [Fact]
        public void CreateCreditMemoPostsItsTxnID()
        {
            using (var desktop = new DesktopFixture())
            {
                var memo = new { CreditMemoAdd = new { CustomerRef = new { FullName = "Ada Lovelace" }, CreditMemoLineAdd = new[] { new { ItemRef = new { FullName = "Widget" }, Quantity = "1" } } } };

                desktop.Run(Job("CreateCreditMemo", memo));

                var posted = Posted(desktop, "CreateCreditMemo");
                XElement stored = desktop.Company.Elements("CreditMemoRet").Single(r => r.Element("TxnID").Value == posted.QBDTransactioID);
                Assert.Equal("Widget", stored.Element("CreditMemoLineRet").Element("ItemRef").Element("FullName").Value);
            }
        }

        [Fact]
        public void LinesThatShareASequenceNumberAreAllPostedInOrder()
        {
            using (var desktop = new DesktopFixture())
            {
                var invoice = new InvoiceAddRq();
                invoice.InvoiceAdd.CustomerRef.FullName = "Ada Lovelace";
                foreach (var line in new[] { Tuple.Create("Widget", 1), Tuple.Create("Consulting", 1), Tuple.Create("Installation", 2) })
                {
                    InvoiceLineAdds added = InvoiceLine(line.Item1, "1");
                    added.LineItemSequence = line.Item2;
                    invoice.InvoiceAdd.InvoiceLineAdd.Add(added);
                }
                var lines = new[] { new { ItemRef = new { FullName = "Widget" }, Quantity = "1", LineItemSequence = 1 }, new { ItemRef = new { FullName = "Installation" }, Quantity = "1", LineItemSequence = 1 } };
                var order = new { SalesOrderAdd = new { CustomerRef = new { FullName = "Ada Lovelace" }, SalesOrderLineAdd = lines } };
                var receipt = new { SalesReceiptAdd = new { CustomerRef = new { FullName = "Ada Lovelace" }, SalesReceiptLineAdd = lines } };

                desktop.Run(Job("CreateInvoice", invoice));
                desktop.Run(Job("CreateSalesOrder", order));
                desktop.Run(Job("CreateSalesReceipt", receipt));

                foreach (var kind in new[] { Tuple.Create("CreateInvoice", "Invoice", new[] { "Widget", "Consulting", "Installation" }), Tuple.Create("CreateSalesOrder", "SalesOrder", new[] { "Widget", "Installation" }), Tuple.Create("CreateSalesReceipt", "SalesReceipt", new[] { "Widget", "Installation" }) })
                {
                    var posted = Posted(desktop, kind.Item1);
                    Assert.True(posted.IsSynced, posted.QBDTransactionMessage);
                    XElement stored = desktop.Company.Elements(kind.Item2 + "Ret").Single(r => r.Element("TxnID").Value == posted.QBDTransactioID);
                    Assert.Equal(kind.Item3, stored.Elements(kind.Item2 + "LineRet").Select(l => l.Element("ItemRef").Element("FullName").Value));
                }
            }
        }

        [Fact]
        public void AnInvoiceWithADescriptionOnlyLineIsPosted()
        {
            using (var desktop = new DesktopFixture())
            {
                var invoice = new InvoiceAddRq();
                invoice.InvoiceAdd.CustomerRef.FullName = "Ada Lovelace";
                invoice.InvoiceAdd.InvoiceLineAdd.Add(InvoiceLine("Widget", "1"));
                invoice.InvoiceAdd.InvoiceLineAdd.Add(new InvoiceLineAdds { ItemRef = null, Desc = "Thank you" });

                desktop.Run(Job("CreateInvoice", invoice));

                var posted = Posted(desktop, "CreateInvoice");
                Assert.True(posted.IsSynced, posted.QBDTransactionMessage);
                XElement stored = desktop.Company.Elements("InvoiceRet").Single(i => i.Element("TxnID").Value == posted.QBDTransactioID);
                Assert.Equal("Widget", stored.Element("InvoiceLineRet").Element("ItemRef").Element("FullName").Value);
            }
        }

        /// <summary>
        /// Queues the later batches of a consolidation on the replacement and runs the first one through GetReqest.
        /// </summary>
        private static MessageDTO RunConsolidated(DesktopFixture desktop, string method, int totalItemCount, params object[] batches)
        {
            string parent = Guid.NewGuid().ToString();
            for (int i = 0; i < batches.Length; i++)
            {
                ExtensionResponse job = Job(method, batches[i]);
                job.ParentRequestID = parent;
                job.RequestBatchID = i + 1;
                job.TotalItemCount = totalItemCount;
                job.ConsolidateTransactionDate = "2024-03-01";
                job.RequestID = parent + "-" + (i + 1);
                if (i == 0)
                {
                    batches[0] = job;
                    continue;
                }
                job.AppVersion = CommonUtility.Appversion ?? "";
                desktop.Server.Queue(DesktopFixture.Client, job.RequestID, CommonUtility.covertObjectToJson(job));
            }
            return desktop.Run((ExtensionResponse)batches[0]);
        }

        private static object InvoiceBatch(params string[] items)
        {
            return new { InvoiceAdd = new { CustomerRef = new { FullName = "Ada Lovelace" }, InvoiceLineAdd = items.Select(i => new { ItemRef = new { FullName = i }, Quantity = "1" }), InvoiceLineGroupAdd = new object[0] } };
        }

        [Fact]
        public void CreateInvoiceConsolidatePostsOneInvoiceWithTheLinesOfEveryBatch()
        {
            using (var desktop = new DesktopFixture())
            {
                MessageDTO result = RunConsolidated(desktop, "CreateInvoice_Consolidate", 4, InvoiceBatch("Widget"), InvoiceBatch("Consulting", "Installation"), InvoiceBatch("Gift Wrap"));

                var posted = Posted(desktop, "CreateInvoice_Consolidate");
                XElement stored = desktop.Company.Elements("InvoiceRet").Single();
                Assert.Equal(stored.Element("TxnID").Value, posted.QBDTransactioID);
                Assert.Equal(new[] { "Widget", "Consulting", "Installation", "Gift Wrap" }, stored.Elements("InvoiceLineRet").Select(l => l.Element("ItemRef").Element("FullName").Value));
                Assert.True(result.Status);
            }
        }

        [Fact]
        public void AnUnknownCustomerAndItemAreCreatedOnTheWayAndPostedBack()
        {
            using (var desktop = new DesktopFixture())
            {
                var invoice = new InvoiceAddRq();
                invoice.InvoiceAdd.CustomerRef.FullName = "Grace Hopper";
                invoice.InvoiceAdd.InvoiceLineAdd.Add(InvoiceLine("Sprocket", "2"));
                invoice.InvoiceAdd.InvoiceLineAdd[0].Rate = "5.00";
                ExtensionResponse job = Job("CreateInvoice", invoice);
                var request = CommonUtility.convertJsonToObject<QBDPostRequest>(job.RequestData);
                request.ItemSetting.QBProductType = "Service";
                request.ItemSetting.IncomeAccount = "80000007-1705327200";
                job.RequestData = CommonUtility.covertObjectToJson(request);

                desktop.Run(job);

                var posted = Posted(desktop, "CreateInvoice");
                XElement customer = desktop.Company.Elements("CustomerRet").Single(c => c.Element("Name").Value == "Grace Hopper");
                XElement item = desktop.Company.Elements("ItemServiceRet").Single(c => c.Element("Name").Value == "Sprocket");
                XElement stored = desktop.Company.Elements("InvoiceRet").Single(i => i.Element("TxnID").Value == posted.QBDTransactioID);
                Assert.Equal(customer.Element("ListID").Value, stored.Element("CustomerRef").Element("ListID").Value);
                Assert.Equal(item.Element("ListID").Value, stored.Element("InvoiceLineRet").Element("ItemRef").Element("ListID").Value);
                Assert.Equal(customer.Element("ListID").Value, Assert.Single(CommonUtility.convertJsonToObject<List<QBDCustomerResponse>>(Assert.Single(desktop.Results("CreateCustomer")).RequestData)).ListID);
                ExtensionResponse items = Assert.Single(desktop.Results("CreateItem"));
                Assert.Equal(1, items.TransactionType);
                Assert.Equal(item.Element("ListID").Value, Assert.Single(CommonUtility.convertJsonToObject<List<QBDItemResponse>>(items.RequestData)).ListID);
            }
        }

        [Fact]
        public void AResultTheServiceRefusesIsStoredAsPending()
        {
            using (var desktop = new DesktopFixture())
            {
                var store = new UnifyDAO.ExtensionRequestDAO();
                desktop.Server.Queue(DesktopFixture.Client, "0-disconnect", "{\"RequestID\":\"0-disconnect\",\"MethodName\":\"DisconnectQuickBooks\",\"AppVersion\":\"" + CommonUtility.Appversion + "\"}");
                var order = new { SalesOrderAdd = new { CustomerRef = new { FullName = "Ada Lovelace" }, SalesOrderLineAdd = new[] { new { ItemRef = new { FullName = "Widget" }, Quantity = "1" } } } };
                ExtensionResponse job = Job("CreateSalesOrder", order);
                job.RequestID = "sales-pending";

                desktop.Run(job);

                Assert.Empty(desktop.Results("CreateSalesOrder"));
                PendingRequest pending = store.getPendingRequest("sales-pending");
                store.Delete(pending.Id);
                Assert.Equal("Pending", pending.Status);
                var envelope = CommonUtility.convertJsonToObject<ExtensionResponse>(pending.Response);
                var result = Assert.Single(CommonUtility.convertJsonToObject<List<QBDOrderTransactionResponse>>(CommonUtility.Decompress(envelope.RequestData)));
                Assert.Equal(desktop.Company.Elements("SalesOrderRet").Single().Element("TxnID").Value, result.QBDTransactioID);
            }
        }

        [Fact]
        public void CreateSalesReceiptConsolidatePostsOneReceipt()
        {
            using (var desktop = new DesktopFixture())
            {
                Func<string, object> batch = item => new { SalesReceiptAdd = new { CustomerRef = new { FullName = "Bob's Bakery" }, SalesReceiptLineAdd = new[] { new { ItemRef = new { FullName = item }, Quantity = "1" } }, SalesReceiptLineGroupAdd = new object[0] } };

                Assert.True(RunConsolidated(desktop, "CreateSalesReceipt_Consolidate", 2, batch("Widget"), batch("Gift Wrap")).Status);

                XElement stored = desktop.Company.Elements("SalesReceiptRet").Single();
                Assert.Equal(stored.Element("TxnID").Value, Posted(desktop, "CreateSalesReceipt_Consolidate").QBDTransactioID);
                Assert.Equal(new[] { "Widget", "Gift Wrap" }, stored.Elements("SalesReceiptLineRet").Select(l => l.Element("ItemRef").Element("FullName").Value));
            }
        }

        [Fact]
        public void CreateSalesOrderConsolidatePostsOneOrder()
        {
            using (var desktop = new DesktopFixture())
            {
                Func<string, object> batch = item => new { SalesOrderAdd = new { CustomerRef = new { FullName = "Ada Lovelace" }, SalesOrderLineAdd = new[] { new { ItemRef = new { FullName = item }, Quantity = "1" } }, SalesOrderLineGroupAdd = new object[0] } };

                Assert.True(RunConsolidated(desktop, "CreateSalesOrder_Consolidate", 2, batch("Widget"), batch("Installation")).Status);

                XElement stored = desktop.Company.Elements("SalesOrderRet").Single();
                Assert.Equal(stored.Element("TxnID").Value, Posted(desktop, "CreateSalesOrder_Consolidate").QBDTransactioID);
                Assert.Equal(new[] { "Widget", "Installation" }, stored.Elements("SalesOrderLineRet").Select(l => l.Element("ItemRef").Element("FullName").Value));
            }
        }

        [Fact]
        public void CreateCreditMemoConsolidatePostsOneCreditMemo()
        {
            using (var desktop = new DesktopFixture())
            {
                Func<string, object> batch = item => new { CreditMemoAdd = new { CustomerRef = new { FullName = "Ada Lovelace" }, CreditMemoLineAdd = new[] { new { ItemRef = new { FullName = item }, Quantity = "1" } }, CreditMemoLineGroupAdd = new object[0] } };

                Assert.True(RunConsolidated(desktop, "CreateCreditMemo_Consolidate", 2, batch("Widget"), batch("Consulting")).Status);

                XElement stored = desktop.Company.Elements("CreditMemoRet").Single();
                Assert.Equal(stored.Element("TxnID").Value, Posted(desktop, "CreateCreditMemo_Consolidate").QBDTransactioID);
                Assert.Equal(new[] { "Widget", "Consulting" }, stored.Elements("CreditMemoLineRet").Select(l => l.Element("ItemRef").Element("FullName").Value));
            }
        }

        [Fact]
        public void AConsolidationWhoseBatchesRunOutPostsNothingAndTellsTheCountFound()
        {
            using (var desktop = new DesktopFixture())
            {
                RunConsolidated(desktop, "CreateInvoice_Consolidate", 5, InvoiceBatch("Widget"), InvoiceBatch("Consulting", "Installation"));

                Assert.Empty(desktop.Results("CreateInvoice_Consolidate"));
                Assert.Empty(desktop.Company.Elements("InvoiceRet"));
                Assert.Equal("Consolidation item count mismatch. Total item found :3 and total item count is 5", CommonUtility.Ballonmsg);
            }
        }

        [Fact]
        public void AnInvoiceSentAgainWithTheSameRefNumberIsNotPostedTwice()
        {
            using (var desktop = new DesktopFixture())
            {
                var invoice = new InvoiceAddRq();
                invoice.InvoiceAdd.CustomerRef.FullName = "Ada Lovelace";
                invoice.InvoiceAdd.RefNumber = "WEB-1001";
                invoice.InvoiceAdd.InvoiceLineAdd.Add(InvoiceLine("Widget", "1"));

                desktop.Run(Job("CreateInvoice", invoice));
                desktop.Run(Job("CreateInvoice", invoice, "order-2"));

                XElement stored = desktop.Company.Elements("InvoiceRet").Single();
                var results = desktop.Results("CreateInvoice").Select(r => Assert.Single(CommonUtility.convertJsonToObject<List<QBDOrderTransactionResponse>>(r.RequestData))).ToList();
                Assert.Equal(2, results.Count);
                Assert.All(results, r => Assert.Equal(stored.Element("TxnID").Value, r.QBDTransactioID));
            }
        }

        [Fact]
        public void ACreditMemoWithARefundCheckPostsBothTxnIDs()
        {
            using (var desktop = new DesktopFixture())
            {
                var memo = new { CreditMemoAdd = new { CustomerRef = new { FullName = "Bob's Bakery" }, CreditMemoLineAdd = new[] { new { ItemRef = new { FullName = "Consulting" }, Quantity = "1" } } } };
                ExtensionResponse job = Job("CreateCreditMemo", memo);
                var request = CommonUtility.convertJsonToObject<QBDPostRequest>(job.RequestData);
                request.CreditmemoPostSettings = new CreditmemoPostSettings { IsCreateRefundCheck = true, BankAccount = "80000001-1705327200", Memo = "Refund" };
                job.RequestData = CommonUtility.covertObjectToJson(request);

                desktop.Run(job);

                var posted = Posted(desktop, "CreateCreditMemo");
                XElement credit = desktop.Company.Elements("CreditMemoRet").Single();
                XElement check = desktop.Company.Elements("CheckRet").Single();
                Assert.Equal(credit.Element("TxnID").Value + ":" + check.Element("TxnID").Value, posted.QBDTransactioID);
                Assert.Equal("CreditMemo:Check", posted.QBDTransactionType);
                Assert.Equal("Bob's Bakery", check.Element("PayeeEntityRef").Element("FullName").Value);
                Assert.Equal(credit.Element("TotalAmount").Value, check.Element("Amount").Value);
            }
        }

        [Fact]
        public void AnInvoiceMarkedAsPaidGetsAPaymentAppliedToIt()
        {
            using (var desktop = new DesktopFixture())
            {
                var invoice = new InvoiceAddRq();
                invoice.InvoiceAdd.CustomerRef.FullName = "Ada Lovelace";
                invoice.InvoiceAdd.InvoiceLineAdd.Add(InvoiceLine("Consulting", "2"));
                ExtensionResponse job = Job("CreateInvoice", invoice);
                var request = CommonUtility.convertJsonToObject<QBDPostRequest>(job.RequestData);
                request.PaidTransactionSettings = new PaidTransactionSettings { MarkAsPaid = true, DepositToAccount = "80000005-1705327200", PaymentDate = "Current Date", Memo = "Invoice #" };
                job.RequestData = CommonUtility.covertObjectToJson(request);

                desktop.Run(job);

                var posted = Posted(desktop, "CreateInvoice");
                XElement stored = desktop.Company.Elements("InvoiceRet").Single();
                XElement payment = desktop.Company.Elements("ReceivePaymentRet").Single();
                Assert.Equal(stored.Element("TxnID").Value + ":" + payment.Element("TxnID").Value, posted.QBDTransactioID);
                Assert.Equal("Invoice:Payment", posted.QBDTransactionType);
                Assert.Equal(stored.Element("TxnID").Value, payment.Element("AppliedToTxnRet").Element("TxnID").Value);
                Assert.Equal("240.00", payment.Element("TotalAmount").Value);
                Assert.Equal("Payment for Invoice #" + stored.Element("RefNumber").Value, payment.Element("Memo").Value);
            }
        }

        [Fact]
        public void AnOrderWhoseCustomerCannotBeCreatedIsPostedBackAsNotSynced()
        {
            using (var desktop = new DesktopFixture())
            {
                // A vendor already has the name, and a customer cannot take it in QuickBooks.
                var receipt = new { SalesReceiptAdd = new { CustomerRef = new { FullName = "Acme Wholesale" }, SalesReceiptLineAdd = new[] { new { ItemRef = new { FullName = "Widget" }, Quantity = "1" } } } };

                desktop.Run(Job("CreateSalesReceipt", receipt));

                var posted = Posted(desktop, "CreateSalesReceipt");
                Assert.False(posted.IsSynced);
                Assert.Contains("\"Acme Wholesale\" of the list element is already in use", posted.QBDTransactionMessage);
                Assert.Empty(desktop.Company.Elements("SalesReceiptRet"));
            }
        }
    }
}
