using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Xml.Linq;
using Interop.QBFC16;
using UnifyController;
using UnifyDTO.Response;
using UnifyUtility;
using Xunit;

namespace UnifyTests
{
    public class DesktopJobTests
    {
        [Fact]
        public void ConnectToQuickBookPostsTheCompanyAndItsPreferences()
        {
            using (var desktop = new DesktopFixture())
            {
                desktop.Run(new ExtensionResponse { MethodName = "ConnectToQuickBook" });

                var posted = Assert.Single(desktop.Results("ConnectToQuickBook"));
                var detail = CommonUtility.convertJsonToObject<QBDDetailResponse>(posted.RequestData);
                XElement company = desktop.Company.Element("CompanyRet");
                Assert.Equal(desktop.CompanyFile, detail.CompanyName);
                Assert.True(detail.IsSalesTaxEnable);
                Assert.True(detail.IsInventoryItemEnable);
                Assert.Equal(company.Element("CompanyName").Value, detail.CompanyDetails.CompanyName);
                Assert.Equal(company.Element("Address").Element("City").Value, detail.CompanyDetails.Address.City);
                Assert.Equal("US", detail.CompanyDetails.Country);
                Assert.Equal("Monthly", detail.CompanyDetails.SalesTaxFrequency);
                Assert.Equal("Active", detail.CompanyDetails.LstQBservices.Single().Status);
                Assert.True(posted.IsMultiCurrencyEnable);
                Assert.Equal("USD", posted.BaseCurrency);
            }
        }

        [Fact]
        public void DownloadCustomerPostsTheActiveCustomersInBatchesOf200()
        {
            using (var desktop = new DesktopFixture())
            {
                desktop.Request(string.Concat(Enumerable.Range(1, 250).Select(i => "<CustomerAddRq><CustomerAdd><Name>Customer " + i + "</Name></CustomerAdd></CustomerAddRq>")));

                desktop.Run(new ExtensionResponse { MethodName = "DownloadCustomer" });

                var batches = desktop.Results("DownloadCustomer");
                Assert.Equal(new[] { 200, 53 }, batches.Select(b => CommonUtility.convertJsonToObject<List<QBDCustomerResponse>>(b.RequestData).Count));
                var customers = batches.SelectMany(b => CommonUtility.convertJsonToObject<List<QBDCustomerResponse>>(b.RequestData)).ToList();
                var active = desktop.Company.Elements("CustomerRet").Where(c => c.Element("IsActive").Value == "true").ToList();
                Assert.Equal(active.Select(c => c.Element("ListID").Value), customers.Select(c => c.ListID));
                var ada = customers.Single(c => c.Fullname == "Ada Lovelace");
                Assert.Equal("ada@engines.example", ada.EmailAddress);
                Assert.Equal("80000010-1705327200", ada.Terms);
                Assert.Equal("US Dollar", ada.Currency);
                Assert.Equal(253, batches[0].TotalRecords);
            }
        }

        [Fact]
        public void DownloadItemPostsTheActiveItemsWithTheirPrices()
        {
            using (var desktop = new DesktopFixture())
            {
                desktop.Run(new ExtensionResponse { MethodName = "DownloadItem" });

                var items = CommonUtility.convertJsonToObject<List<QBDItemResponse>>(Assert.Single(desktop.Results("DownloadItem")).RequestData);
                Assert.DoesNotContain(items, i => i.FullName == "Gadget");
                var widget = items.Single(i => i.FullName == "Widget");
                Assert.Equal(19.99, widget.SalesPrice);
                Assert.Equal(8.0, widget.Cost);
                Assert.Equal(120.0, widget.QtyOnHand);
                Assert.Equal("Acme Wholesale", widget.VendorName);
                var installation = items.Single(i => i.FullName == "Installation");
                Assert.Equal(75.0, installation.SalesPrice);
                Assert.Equal("SalesOrPurchase", installation.ItemOrType);
                Assert.Equal("Non", installation.TaxCode);
                Assert.Equal(120.0, items.Single(i => i.FullName == "Consulting").SalesPrice);
                Assert.Equal(4.5, items.Single(i => i.FullName == "Gift Wrap").SalesPrice);
                Assert.Equal(9.95, items.Single(i => i.FullName == "Shipping").SalesPrice);
            }
        }

        [Fact]
        public void DownloadOtherDataPostsTheCompanysLists()
        {
            using (var desktop = new DesktopFixture())
            {
                desktop.Run(new ExtensionResponse { MethodName = "DownloadOtherData" });

                var data = desktop.Results("DownloadOtherData").SelectMany(b => CommonUtility.convertJsonToObject<List<QBDOtherDataResponse>>(b.RequestData)).ToList();
                Func<string, IEnumerable<string>> of = type => data.Where(d => d.Type == type).Select(d => d.Description);
                Assert.Equal(new[] { "Net 30", "Due on receipt", "15th of month" }, of("SALES TERM"));
                Assert.Equal(new[] { "Tax", "Non" }, of("SALES TAX CODE"));
                Assert.Equal(new[] { "Cash", "Check", "Visa" }, of("PAYMENT METHOD"));
                Assert.Equal(new[] { "State Board of Equalization", "Acme Wholesale" }, of("VENDOR"));
                Assert.Equal(new[] { "Retail", "Wholesale" }, of("CLASS"));
                Assert.Equal(new[] { "JD" }, of("SALES REP"));
                Assert.Equal("BANK", data.Single(d => d.Description == "Checking").Param);
                Assert.Equal("ACCOUNTSRECEIVABLE", data.Single(d => d.Description == "Accounts Receivable").Param);
                Assert.Equal("INVOICE", data.Single(d => d.Type == "TEMPLATE" && d.Description == "Intuit Product Invoice").CategoryType);
                Assert.Equal("BaseCurrency", data.Single(d => d.Type == "CURRENCY" && d.CategoryType == "USD").CurrencyType);
                Assert.Equal("1", data.Single(d => d.Type == "Sales Tax").ListID);
                Assert.Equal("1", data.Single(d => d.Type == "Inventory").ListID);
                Assert.Equal("1", data.Single(d => d.Param == "IsMultiCurrencyEnable").ValueCode);
            }
        }

        [Fact]
        public void QuickBooksConnectionTestOpensTheCompanyFileOrTellsWhyNot()
        {
            using (var desktop = new DesktopFixture())
            {
                var controller = new ExtensionController { deleShowBallonIcon = s => { } };
                using (var form = new UnifyExtension.MainForm())
                {
                    Assert.Equal("Successfully connected to QuickBooks.", form.TestQuickBooks().Message);
                }

                // QuickBooks has the file open multi-user: a single-user session is refused once, then opened multi-user.
                XDocument company = XDocument.Load(desktop.CompanyFile);
                company.Root.SetAttributeValue("openMode", "1");
                company.Save(desktop.CompanyFile);
                var refused = Assert.Throws<COMException>(() => new QBSessionManager().BeginSession(desktop.CompanyFile, ENOpenMode.omSingleUser));
                Assert.Equal("The QuickBooks company data file is currently open in a mode other than the one specified by your application.", refused.Message);
                CommonUtility.CompanyFileMode = "0";
                Assert.True(controller.CheckConnectionWithQuickBook().Status);

                CommonUtility.CompanyFileName = Path.Combine(Path.GetDirectoryName(desktop.CompanyFile), "Missing.xml");
                var missing = controller.CheckConnectionWithQuickBook();
                Assert.False(missing.Status);
                Assert.Equal("Connection to QuickBooks failed! Please try again. Possible Reason:Could not open the specified QuickBooks company data file.", missing.Message);
            }
        }

        [Fact]
        public void AQueryThatMatchesNothingAnswersStatusOneWithoutDetail()
        {
            using (var desktop = new DesktopFixture())
            {
                QBSessionManager session = desktop.OpenSession();
                IMsgSetRequest request = session.CreateMsgSetRequest("US", 13, 0);
                request.AppendCustomerQueryRq().ORCustomerListQuery.FullNameList.Add("Nobody");
                request.AppendItemQueryRq().ORListQuery.ListFilter.FromModifiedDate.SetValue(DateTime.Now.AddDays(1), true);

                IResponseList responses = session.DoRequests(request).ResponseList;
                Assert.Equal(2, responses.Count);
                Assert.All(new[] { responses.GetAt(0), responses.GetAt(1) }, r => { Assert.Equal(1, r.StatusCode); Assert.Null(r.Detail); });
                session.EndSession();
            }
        }

        [Fact]
        public void AnIteratorContinuesWhereTheLastPageEnded()
        {
            using (var desktop = new DesktopFixture())
            {
                QBSessionManager session = desktop.OpenSession();
                IMsgSetRequest request = session.CreateMsgSetRequest("US", 13, 0);
                ICustomerQuery query = request.AppendCustomerQueryRq();
                query.iterator.SetValue(ENiterator.itStart);
                query.ORCustomerListQuery.CustomerListFilter.MaxReturned.SetValue(2);

                IResponse first = session.DoRequests(request).ResponseList.GetAt(0);
                query.iterator.SetValue(ENiterator.itContinue);
                query.iteratorID.SetValue(first.iteratorID);
                IResponse second = session.DoRequests(request).ResponseList.GetAt(0);

                Assert.Equal(new[] { 1, 0 }, new[] { first.iteratorRemainingCount, second.iteratorRemainingCount });
                var pages = new[] { (ICustomerRetList)first.Detail, (ICustomerRetList)second.Detail };
                Assert.Equal(new[] { "Ada Lovelace", "Bob's Bakery", "Maple Leaf Ltd" }, pages.SelectMany(p => Enumerable.Range(0, p.Count).Select(i => p.GetAt(i).FullName.GetValue())));
                session.EndSession();
            }
        }

        [Fact]
        public void AChangeWithAnOutOfDateEditSequenceIsRefused()
        {
            using (var desktop = new DesktopFixture())
            {
                XElement ada = desktop.Company.Elements("CustomerRet").Single(c => c.Element("Name").Value == "Ada Lovelace");
                QBSessionManager session = desktop.OpenSession();
                Func<string, IResponse> changeEmail = sequence =>
                {
                    IMsgSetRequest request = session.CreateMsgSetRequest("US", 13, 0);
                    ICustomerMod mod = request.AppendCustomerModRq();
                    mod.ListID.SetValue(ada.Element("ListID").Value);
                    mod.EditSequence.SetValue(sequence);
                    mod.Email.SetValue("ada@new.example");
                    return session.DoRequests(request).ResponseList.GetAt(0);
                };

                IResponse stale = changeEmail("1");
                Assert.Equal(3200, stale.StatusCode);
                Assert.Contains("EDIT SEQUENCE", stale.StatusMessage.ToUpper());
                Assert.Equal("ada@engines.example", desktop.Company.Elements("CustomerRet").Single(c => c.Element("Name").Value == "Ada Lovelace").Element("Email").Value);

                IResponse current = changeEmail(ada.Element("EditSequence").Value);
                Assert.Equal(0, current.StatusCode);
                XElement changed = desktop.Company.Elements("CustomerRet").Single(c => c.Element("Name").Value == "Ada Lovelace");
                Assert.Equal("ada@new.example", changed.Element("Email").Value);
                Assert.Equal(changed.Element("EditSequence").Value, ((ICustomerRet)current.Detail).EditSequence.GetValue());
                Assert.NotEqual(ada.Element("EditSequence").Value, changed.Element("EditSequence").Value);
                session.EndSession();
            }
        }
    }
}
