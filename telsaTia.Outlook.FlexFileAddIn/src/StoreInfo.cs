using Microsoft.Office.Interop.Outlook;

namespace telsaTia.Outlook.FlexFileAddIn {

    public class StoreInfo {
        public StoreInfo(Store store) {
            DisplayName       = store.DisplayName;
            ExchangeStoreType = store.ExchangeStoreType;
        }

        public string              DisplayName       { get; set; }
        public OlExchangeStoreType ExchangeStoreType { get; set; }

        public override string ToString() {
            return DisplayName;
        }
    }

}
