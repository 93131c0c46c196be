namespace UnifyUtility
{
    /// <summary>
    /// Nested enums shared across the tool; their numeric values are explicit, so changing one
    /// alters any stored or exchanged value.
    /// </summary>
    public class Enums
    {
        public enum SearchLocation
        {
            /// <summary>
            /// Values start at zero, so a default SearchLocation is DownloadCustomer.
            /// </summary>
            DownloadCustomer = 0,
            SearchCustomer = 1,
            Comman = 2,
            Amazon = 3,
            BillingAndShipping = 4,
            All = 5,
            UnifySolution = 6,
        }

        /// <summary>
        /// EnumOnlineStores Category
        /// </summary>
        public enum OnlineStores
        {
            #region Web Based Extension

            XCart = 1,//X-Cart v4
            OSCommerce = 2,//OSCommerce
            ZenCart = 3,//Zen-Cart
            PinnacleCart = 4,//Pinnacle Cart
            LiveCart = 5,//LiveCart
            CubeCart = 6,//CubeCart
            OSCMax = 7,//OSCmax
            CRELoaded = 8,//CRE-Loaded
            CSCart = 9,//CS-Cart
            Magento = 10,//Magento
            IXXO = 11,//IXXO
            VirtueMart = 12,//VirtueMart
            AmazonMarketPlace = 13,//Amazon MarketPlace
            WordPresseCommerce = 14,//WordPress e-Commerce
            UberCart = 15,//UberCart
            eBay = 16,//eBay
            Avactis = 17,//Avactis
            OpenCart = 18,//OpenCart
            ShopScript = 19,//ShopScript
            PrestaShop = 20,//PrestaShop
            Interspire = 21,//Interspire
            ViartCart = 22,//ViartCart
            ClaimTheWeb = 23,//ClaimTheWeb
            BigCommerce = 24,//BigCommerce
            Volusion = 25,//Volusion
            Mals = 26,//Malsup Cart(MALS)
            eBayUK = 27,//eBayUK
            ThreeDCart = 28,//3DCart
            Sunshop = 29,//Sunshop
            MagentoGo = 30, //MagentoGo
            DrupalCommerce = 31, // DrupalCommerce
            Redshop = 32, //Redshop
            Shopp = 33, //Shopp
            AmazonMarketPlaceUK = 34,//Amazon UK Marketplace
            #endregion

            #region Payment Processors

            /// <summary>
            /// The comment reserves 400 to 500 for payment processors, so new stores should not
            /// take values in that range.
            /// </summary>
            PayPal = 400, //(400-500)

            #endregion

            #region Shopping Carts

            /// <summary>
            /// These carry on from 34 in the web based region; a new store needs the next free
            /// number, and 43 is already taken by SymphonyCommerce below.
            /// </summary>
            Shopify = 35,
            WooCommerce = 36,
            YahooStore = 37,
            WPosCommerce = 38,
            WpOnlineStore = 39,
            Etsy = 40,
            ChannelAdvisor = 41,
            XCartFive = 42,
            BuyDotCom = 44,
            Pixafy = 45,
            SymphonyCommerce = 43,
            #endregion

            /// <summary>
            /// EnumOnlineStores Type
            /// </summary>
            CustomStore = 111,
        }

        /// <summary>
        /// Enum Extensions
        /// </summary>
        public enum Extensions
        {
            Ralnoza = 1
        }

        /// <summary>
        /// Enum Status
        /// </summary>
        public enum EnumStatus
        {
            /// <summary>
            /// Define Success
            /// </summary>
            Success = 0,
            /// <summary>
            /// Define Fail
            /// </summary>
            Fail = 1,
            /// <summary>
            /// Define Error
            /// </summary>
            Error = 2,
            /// <summary>
            /// Define Authenticated
            /// </summary>
            Authenticated = 3,
            /// <summary>
            /// Define Reconfigure
            /// </summary>
            ReConfigure = 4,
            /// <summary>
            /// Define other Accounting System
            /// </summary>
            OtherAccountingSystem = 5,
            /// <summary>
            /// Define Demo Store Configured
            /// </summary>
            DemoStoreConfigured = 6,
            /// <summary>
            /// Define Custom Store
            /// </summary>
            CustomStoreConfigured = 7,
            /// <summary>
            /// Define Payment Processor Configured
            /// </summary>
            PaymentProcessorConfigured = 8,
            /// <summary>
            /// Define Custom Store And Payment Processor Configured
            /// </summary>
            CustomStoreAndPaymentProcessorConfigured = 9,
            Failed = 10,
            Failure = 11,
            QB_SUCCESS = 12,
            QB_ERROR = 13
        }

        /// <summary>
        /// Enum Accounting Software Versions
        /// </summary>
        public enum AccountingSoftwareVersions
        {
            /// <summary>
            /// Define QuickBooks Standard
            /// </summary>
            QuickBooksStandard = 1,
            /// <summary>
            /// Define QuickBooks SimpleStart
            /// </summary>
            QuickBooksSimpleStart = 2,
            /// <summary>
            /// Define QuickBooks Enterprise
            /// </summary>
            QuickBooksEnterprise = 3,
            /// <summary>
            /// Define QuickBooks Canada 2005 2007
            /// </summary>
            QuickBooksCanada_2005_2007 = 4,
            /// <summary>
            /// Define QuickBooks Canada 2008 2009
            /// </summary>
            QuickBooksCanada_2008_2009 = 5,
            /// <summary>
            /// Define QuickBooks POS
            /// </summary>
            QuickBooksPOS = 6,
            /// <summary>
            /// Define QuickBooks UK
            /// </summary>
            QuickBooksUK = 7,
            /// <summary>
            /// Define QuickBooks Australia
            /// </summary>
            QuickBooksAustralia = 8,
            /// <summary>
            /// Define QuickBooks SouthAfrica
            /// </summary>
            QuickBooksSouthAfrica = 9,
            /// <summary>
            /// Define NetSuiteOnLine
            /// </summary>
            NetSuiteOnLine = 10,
            /// <summary>
            /// Define SAGE
            /// </summary>
            SAGE = 11,
            QUICKBOOKS2007 = 12,
            USA = QuickBooksStandard,
            Canada = QuickBooksCanada_2008_2009,
            UnitedKingdom = QuickBooksUK,
            Australia = QuickBooksAustralia,
        };

        /// <summary>
        /// Enum Status Code
        /// </summary>
        public enum StatusCode
        {
            /// <summary>
            /// Status Code "Success"
            /// </summary>
            Success,
            /// <summary>
            /// Status Code "Failure"
            /// </summary>
            Failure,
            /// <summary>
            /// Status Code "Detail Mismatch"
            /// </summary>
            DetailMismatch
        }

        #region enum ShowMsgComeFromUDE
        /// <summary>
        /// Enum Show Message Come From UDE
        /// </summary>
        public enum ShowMsgComeFromUDE
        {
            /// <summary>
            /// Show Quickbooks Connection Error Modal Box
            /// </summary>
            QUICKBOOKS_CONNECTION_ERROR_MODAL_BOX,
            /// <summary>
            /// Show Quickbooks Connection Error Due Permission For Auto-login
            /// </summary>
            QUICKBOOKS_CONNECTION_ERROR_DUE_PERMISSION_FOR_AUTOLOGIN,
            /// <summary>
            /// Show Quickbooks Connection Error
            /// </summary>
            QUICKBOOKS_CONNECTION_ERROR,
        }
        #endregion

    }
}
