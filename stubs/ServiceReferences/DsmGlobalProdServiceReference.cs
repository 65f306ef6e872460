// Stand-in for the generated WCF client "DsmGlobalProdServiceReference" (DSM Global DataCollectionService_v1, production
// environment), whose generated Reference.cs is not in the repository. Written from its callers
// (ScaIntegracaoDsmService) as a System.ServiceModel client: a [ServiceContract] with the Update
// operation, message contracts, the XML-serialized data types with the members the callers set, and
// DataCollectionService_v1Client : ClientBase<...>. The service itself is a host that isn't here.
// The endpoint address comes from the constructor, or for the parameterless constructor from the
// environment variable DSMGLOBAL_PROD_ENDPOINT (or DataCollectionService_v1Client.DefaultEndpointAddress when set).
// The XML namespace and the enum member names of the real WSDL are not known here: the namespace is
// DataCollectionService_v1Client.ServiceNamespace, and each enum member is named after, and
// serialized as, the numeric value the callers use.
using System;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Xml.Serialization;

namespace DsmGlobalProdServiceReference
{
    [XmlType(Namespace = DataCollectionService_v1Client.ServiceNamespace)]
    public enum HeaderVersion
    {
        [XmlEnum("1")] _1Item,
    }

    [XmlType(Namespace = DataCollectionService_v1Client.ServiceNamespace)]
    public enum DescriptionDescriptionLanguage
    {
        [XmlEnum("0")] DescriptionLanguage0 = 0,
        [XmlEnum("10")] DescriptionLanguage10 = 10,
    }

    [XmlType(Namespace = DataCollectionService_v1Client.ServiceNamespace)]
    public enum PartPriceUpdateCurrency
    {
        [XmlEnum("0")] Currency0 = 0,
        [XmlEnum("45")] Currency45 = 45,
    }

    [XmlType(Namespace = DataCollectionService_v1Client.ServiceNamespace)]
    public enum PartPriceUpdatePriceType
    {
        [XmlEnum("0")] PriceType0 = 0,
        [XmlEnum("1")] PriceType1 = 1,
    }

    [XmlType(Namespace = DataCollectionService_v1Client.ServiceNamespace)]
    public enum PartOrderOrderType
    {
        [XmlEnum("0")] OrderType0 = 0,
        [XmlEnum("1")] OrderType1 = 1,
    }

    [XmlType(Namespace = DataCollectionService_v1Client.ServiceNamespace)]
    public enum PartOrderForecastBase
    {
        [XmlEnum("0")] ForecastBase0 = 0,
        [XmlEnum("1")] ForecastBase1 = 1,
    }

    [XmlType(Namespace = DataCollectionService_v1Client.ServiceNamespace)]
    public enum PartOrderPointOfSale
    {
        [XmlEnum("0")] PointOfSale0 = 0,
        [XmlEnum("1")] PointOfSale1 = 1,
    }

    [XmlType(Namespace = DataCollectionService_v1Client.ServiceNamespace)]
    public enum PartReceptionSupplier
    {
        [XmlEnum("0")] Supplier0 = 0,
        [XmlEnum("1")] Supplier1 = 1,
    }

    [XmlType(Namespace = DataCollectionService_v1Client.ServiceNamespace)]
    public enum StockAdjustmentReasonForAdjustment
    {
        [XmlEnum("0")] ReasonForAdjustment0 = 0,
        [XmlEnum("1")] ReasonForAdjustment1 = 1,
    }

    [XmlType(Namespace = DataCollectionService_v1Client.ServiceNamespace)]
    public class AssortmentOperatorId
    {
        [XmlAttribute] public string identifier { get; set; }
    }

    [XmlType(Namespace = DataCollectionService_v1Client.ServiceNamespace)]
    public class StockId
    {
        [XmlAttribute] public string warehouseId { get; set; }
        [XmlAttribute] public string stockId { get; set; }
    }

    [XmlType(Namespace = DataCollectionService_v1Client.ServiceNamespace)]
    public class PartId
    {
        [XmlAttribute] public string assortmentOwnerId { get; set; }
        [XmlAttribute] public string partNumber { get; set; }
    }

    [XmlType(Namespace = DataCollectionService_v1Client.ServiceNamespace)]
    public class OrderId
    {
        [XmlAttribute] public string orderNumber { get; set; }
        [XmlAttribute] public string orderLineNumber { get; set; }
    }

    [XmlType(Namespace = DataCollectionService_v1Client.ServiceNamespace)]
    public class Description
    {
        [XmlAttribute] public DescriptionDescriptionLanguage descriptionLanguage { get; set; }
        [XmlText] public string descriptionValue { get; set; }
    }

    /// <summary>The part, operator and stock every stock message names.</summary>
    [XmlType(Namespace = DataCollectionService_v1Client.ServiceNamespace)]
    public abstract class StockItemBase
    {
        [XmlElement(Order = 0)] public AssortmentOperatorId AssortmentOperatorId { get; set; }
        [XmlElement(Order = 1)] public StockId StockId { get; set; }
        [XmlElement(Order = 2)] public PartId PartId { get; set; }
    }

    [XmlType(Namespace = DataCollectionService_v1Client.ServiceNamespace)]
    public class PartInStock : StockItemBase
    {
        [XmlAttribute] public string stockBalance { get; set; }
        [XmlAttribute] public string availableStock { get; set; }
        [XmlAttribute] public string binLocation { get; set; }
        [XmlAttribute] public string lastSoldTime { get; set; }
        [XmlAttribute] public string stockIntroductionTime { get; set; }
    }

    [XmlType(Namespace = DataCollectionService_v1Client.ServiceNamespace)]
    public class PartInStockIntroduction
    {
        public PartInStock PartInStock { get; set; }
    }

    [XmlType(Namespace = DataCollectionService_v1Client.ServiceNamespace)]
    public class PartCorrection
    {
        public PartInStock PartInStock { get; set; }
    }

    [XmlType(Namespace = DataCollectionService_v1Client.ServiceNamespace)]
    public class PartForSaleUpdate
    {
        [XmlElement(Order = 0)] public AssortmentOperatorId AssortmentOperatorId { get; set; }
        [XmlElement(Order = 1)] public PartId PartId { get; set; }
        [XmlElement("Description", Order = 2)] public Description[] Description { get; set; }
    }

    [XmlType(Namespace = DataCollectionService_v1Client.ServiceNamespace)]
    public class PartPriceUpdate
    {
        [XmlElement(Order = 0)] public AssortmentOperatorId AssortmentOperatorId { get; set; }
        [XmlElement(Order = 1)] public PartId PartId { get; set; }
        [XmlAttribute] public string price { get; set; }
        [XmlAttribute] public PartPriceUpdateCurrency currency { get; set; }
        [XmlAttribute] public PartPriceUpdatePriceType priceType { get; set; }
        [XmlAttribute] public string validFrom { get; set; }
    }

    [XmlType(Namespace = DataCollectionService_v1Client.ServiceNamespace)]
    public class PartForSaleIntroduction
    {
        [XmlElement(Order = 0)] public PartForSaleUpdate PartForSaleUpdate { get; set; }
        [XmlElement("PartPriceUpdate", Order = 1)] public PartPriceUpdate[] PartPriceUpdate { get; set; }
    }

    [XmlType(Namespace = DataCollectionService_v1Client.ServiceNamespace)]
    public class PartReception : StockItemBase
    {
        [XmlAttribute] public string receivedQuantity { get; set; }
        [XmlAttribute] public string receptionTime { get; set; }
        [XmlAttribute] public string binnedQuantity { get; set; }
        [XmlAttribute] public string binnedTime { get; set; }
        [XmlAttribute] public PartReceptionSupplier supplier { get; set; }
    }

    [XmlType(Namespace = DataCollectionService_v1Client.ServiceNamespace)]
    public class PartOrder : StockItemBase
    {
        [XmlElement(Order = 3)] public OrderId OrderId { get; set; }
        [XmlAttribute] public PartOrderOrderType orderType { get; set; }
        [XmlAttribute] public string customerNumber { get; set; }
        [XmlAttribute] public string customerName { get; set; }
        [XmlAttribute] public string customerType { get; set; }
        [XmlAttribute] public string orderedQuantity { get; set; }
        [XmlAttribute] public string bookedQuantity { get; set; }
        [XmlAttribute] public string backOrderQuantity { get; set; }
        [XmlAttribute] public string orderTimestamp { get; set; }
        [XmlAttribute] public PartOrderForecastBase forecastBase { get; set; }
        [XmlAttribute] public PartOrderPointOfSale pointOfSale { get; set; }
    }

    [XmlType(Namespace = DataCollectionService_v1Client.ServiceNamespace)]
    public class PartDelivery : StockItemBase
    {
        [XmlElement(Order = 3)] public OrderId OrderId { get; set; }
        [XmlAttribute] public string deliveredQuantity { get; set; }
        [XmlAttribute] public string deliverTime { get; set; }
    }

    [XmlType(Namespace = DataCollectionService_v1Client.ServiceNamespace)]
    public class PartOrderAndDelivery
    {
        [XmlElement(Order = 0)] public PartOrder PartOrder { get; set; }
        [XmlElement(Order = 1)] public PartDelivery PartDelivery { get; set; }
    }

    [XmlType(Namespace = DataCollectionService_v1Client.ServiceNamespace)]
    public class StockAdjustment : StockItemBase
    {
        [XmlAttribute] public string quantity { get; set; }
        [XmlAttribute] public StockAdjustmentReasonForAdjustment reasonForAdjustment { get; set; }
        [XmlAttribute] public string stockAdjustmentTime { get; set; }
    }

    [XmlType(Namespace = DataCollectionService_v1Client.ServiceNamespace)]
    public class LostSale : StockItemBase
    {
        [XmlAttribute] public string quantity { get; set; }
        [XmlAttribute] public string lostTime { get; set; }
    }

    [XmlType(Namespace = DataCollectionService_v1Client.ServiceNamespace)]
    public class RemovePartInStock : StockItemBase
    {
        [XmlAttribute] public string time { get; set; }
    }

    [XmlType(Namespace = DataCollectionService_v1Client.ServiceNamespace)]
    public class SetStockBalance : StockItemBase
    {
        [XmlAttribute] public string stockBalance { get; set; }
        [XmlAttribute] public string availableStock { get; set; }
        [XmlAttribute] public string setStockBalanceTime { get; set; }
    }

    /// <summary>One transaction: an id and one of the message items.</summary>
    [XmlType(Namespace = DataCollectionService_v1Client.ServiceNamespace)]
    public class Transaction
    {
        [XmlElement("PartInStockIntroduction", typeof(PartInStockIntroduction))]
        [XmlElement("PartCorrection", typeof(PartCorrection))]
        [XmlElement("PartForSaleIntroduction", typeof(PartForSaleIntroduction))]
        [XmlElement("PartReception", typeof(PartReception))]
        [XmlElement("PartOrder", typeof(PartOrder))]
        [XmlElement("PartDelivery", typeof(PartDelivery))]
        [XmlElement("PartOrderAndDelivery", typeof(PartOrderAndDelivery))]
        [XmlElement("StockAdjustment", typeof(StockAdjustment))]
        [XmlElement("LostSale", typeof(LostSale))]
        [XmlElement("RemovePartInStock", typeof(RemovePartInStock))]
        [XmlElement("SetStockBalance", typeof(SetStockBalance))]
        public object Item { get; set; }

        [XmlAttribute] public string id { get; set; }
    }

    [XmlType(Namespace = DataCollectionService_v1Client.ServiceNamespace)]
    public class Header
    {
        [XmlAttribute] public string sender { get; set; }
        [XmlAttribute] public string sendTime { get; set; }
        [XmlAttribute] public HeaderVersion version { get; set; }
    }

    [XmlType(Namespace = DataCollectionService_v1Client.ServiceNamespace)]
    public class Message
    {
        [XmlElement(Order = 0)] public Header Header { get; set; }
        [XmlElement("Transaction", Order = 1)] public Transaction[] Transaction { get; set; }
    }

    /// <summary>The service's answer: an error code ("00" when accepted) and its text.</summary>
    [XmlType(Namespace = DataCollectionService_v1Client.ServiceNamespace)]
    public class Response
    {
        [XmlAttribute] public string ErrorCode { get; set; }
        [XmlAttribute] public string ErrorMessage { get; set; }
    }

    [MessageContract(IsWrapped = false)]
    public class UpdateRequest
    {
        [MessageBodyMember(Namespace = DataCollectionService_v1Client.ServiceNamespace, Order = 0)]
        public Message Message;

        public UpdateRequest() { }

        public UpdateRequest(Message Message) { this.Message = Message; }
    }

    [MessageContract(IsWrapped = false)]
    public class UpdateResponse
    {
        [MessageBodyMember(Namespace = DataCollectionService_v1Client.ServiceNamespace, Order = 0)]
        public Response Response;

        public UpdateResponse() { }

        public UpdateResponse(Response Response) { this.Response = Response; }
    }

    [ServiceContract(Namespace = DataCollectionService_v1Client.ServiceNamespace, ConfigurationName = "DsmGlobalProdServiceReference.IDataCollectionService_v1")]
    public interface IDataCollectionService_v1
    {
        [OperationContract(Action = DataCollectionService_v1Client.ServiceNamespace + "/Update", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        UpdateResponse Update(UpdateRequest request);

        [OperationContract(Action = DataCollectionService_v1Client.ServiceNamespace + "/Update", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        System.Threading.Tasks.Task<UpdateResponse> UpdateAsync(UpdateRequest request);
    }

    /// <summary>
    /// A client generated by svcutil gets its endpoint from configuration or from the address
    /// written into it from the WSDL. This stub reads only DefaultEndpointAddress and then the
    /// DSMGLOBAL_PROD_ENDPOINT environment variable, and it throws InvalidOperationException when
    /// both are blank.
    /// </summary>
    public class DataCollectionService_v1Client : ClientBase<IDataCollectionService_v1>, IDataCollectionService_v1
    {
        public const string ServiceNamespace = "urn:dsmglobal:datacollectionservice:v1";

        /// <summary>Set by the host to give the parameterless constructor its address.</summary>
        public static string DefaultEndpointAddress { get; set; }

        public DataCollectionService_v1Client()
            : base(CreateBinding(DefaultAddress()), new EndpointAddress(DefaultAddress())) { }

        /// <summary>
        /// Here a single string is the endpoint address itself, and its binding is chosen by
        /// whether it starts with https:. In clients generated by svcutil for .NET Framework, a
        /// single string names an endpoint configuration instead.
        /// </summary>
        public DataCollectionService_v1Client(string remoteAddress)
            : base(CreateBinding(remoteAddress), new EndpointAddress(remoteAddress)) { }

        public DataCollectionService_v1Client(Binding binding, EndpointAddress remoteAddress)
            : base(binding, remoteAddress) { }

        public UpdateResponse Update(UpdateRequest request) => Channel.Update(request);

        public System.Threading.Tasks.Task<UpdateResponse> UpdateAsync(UpdateRequest request) => Channel.UpdateAsync(request);

        private static string DefaultAddress()
        {
            string address = DefaultEndpointAddress;
            if (string.IsNullOrWhiteSpace(address)) address = Environment.GetEnvironmentVariable("DSMGLOBAL_PROD_ENDPOINT");
            if (string.IsNullOrWhiteSpace(address))
                throw new InvalidOperationException("No endpoint for the DSM Global production service: set DSMGLOBAL_PROD_ENDPOINT or pass the address to the client.");
            return address;
        }

        /// <summary>SOAP 1.1 over HTTP; over HTTPS the user name and password go as Basic credentials.</summary>
        private static Binding CreateBinding(string address)
        {
            bool https = address.StartsWith("https:", StringComparison.OrdinalIgnoreCase);
            var binding = new BasicHttpBinding(https ? BasicHttpSecurityMode.Transport : BasicHttpSecurityMode.None)
            {
                MaxReceivedMessageSize = int.MaxValue,
                MaxBufferSize = int.MaxValue,
                SendTimeout = TimeSpan.FromMinutes(5),
                ReceiveTimeout = TimeSpan.FromMinutes(5),
            };
            if (https) binding.Security.Transport.ClientCredentialType = HttpClientCredentialType.Basic;
            return binding;
        }
    }
}
