/*
 * Defines work-order data in two styles. Types with JsonProperty map camelCase JSON keys onto
 * PascalCase properties through Newtonsoft.Json. Erro has no attribute, so it is bound under its
 * own name beside the data in ScaOrdemServicoResult, ScaOrdemServicoAppointmentResult and
 * ScaPecasResult. The types without attributes hold service-order dates, details, items, warranty
 * state, RR filters and ValorSaint and GOP values as plain properties.
 */
using MelveLin.Utils.CNPComponentes;
using Newtonsoft.Json;

namespace MelveLin.DTO.Results.Fabrica.Scania
{
    public class ScaOrdemServicoResult
    {
        /// <summary>
        /// The times stay strings here; ScaOrdemServicoDadosResult holds the same drop-off and
        /// pickup times as DateTime?.
        /// </summary>
        [JsonProperty(PropertyName = "actualDropOffTime")]
        public string ActualDropOffTime { get; set; }
        /// <summary>
        /// The key is actualPickupTime with a lower-case "u", while the Kafka event class uses
        /// actualPickUpTime.
        /// </summary>
        [JsonProperty(PropertyName = "actualPickupTime")]
        public string ActualPickupTime { get; set; }
        [JsonProperty(PropertyName = "customerName")]
        public string CustomerName { get; set; }
        [JsonProperty(PropertyName = "id")]
        public string Id { get; set; }
        /// <summary>
        /// Nullable, so a missing mileage binds to null; ScaOrdemServicoDadosResult keeps Mileage
        /// as a plain int.
        /// </summary>
        [JsonProperty(PropertyName = "mileage")]
        public int? Mileage { get; set; }
        [JsonProperty(PropertyName = "organizationId")]
        public string OrganizationId { get; set; }
        [JsonProperty(PropertyName = "plannedDate")]
        public string PlannedDate { get; set; }
        [JsonProperty(PropertyName = "product")]
        public Produto Product { get; set; }
        public ScaErroResult Erro { get; set; }

        /// <summary>
        /// Nested, so code outside this class refers to it as ScaOrdemServicoResult.Produto.
        /// </summary>
        public class Produto
        {
            [JsonProperty(PropertyName = "registrationNumber")]
            public string RegistrationNumber { get; set; }
            /// <summary>
            /// A non-nullable bool, so a missing key leaves it false.
            /// </summary>
            [JsonProperty(PropertyName = "scania")]
            public bool Scania { get; set; }
            [JsonProperty(PropertyName = "serialNumber")]
            public string SerialNumber { get; set; }
            [JsonProperty(PropertyName = "vin")]
            public string Vin { get; set; }
        }
    }

    public class ScaAppointmentResult
    {
        /// <summary>
        /// Typed as DateTime, so Newtonsoft parses these times, and an absent key leaves
        /// DateTime.MinValue.
        /// </summary>
        [JsonProperty(PropertyName = "agreedDropOffTime")]
        public DateTime AgreedDropOffTime { get; set; }
        /// <summary>
        /// The key is agreedPickupTime, while the Kafka event classes spell it agreedPickUpTime.
        /// </summary>
        [JsonProperty(PropertyName = "agreedPickupTime")]
        public DateTime AgreedPickupTime { get; set; }

    }

    /// <summary>
    /// Wraps the appointment under the JSON key "appointment", with Erro beside it as in the other
    /// result types.
    /// </summary>
    public class ScaOrdemServicoAppointmentResult
    {
        [JsonProperty(PropertyName = "appointment")]
        public ScaAppointmentResult Appointment { get; set; }
        public ScaErroResult Erro { get; set; }
    }

    /// <summary>
    /// The agreed times are required values, while the actual times are nullable because they may
    /// not exist yet for an order.
    /// </summary>
    public class ScaOrdemServicoDadosResult
    {
        public string WorkOrderId { get; set; }
        public DateTime AgreedDropOffTime { get; set; }
        public DateTime AgreedPickupTime { get; set; }
        public DateTime? ActualDropOffTime { get; set; }
        public DateTime? ActualPickupTime { get; set; }
        public int Mileage { get; set; }
    }

    public class ScaOrdemServicoAgendamentoResult
    {

        public string OrganizationId { get; set; }
        public string PlannedDate { get; set; }
        public string Vin { get; set; }
        public bool Scania { get; set; }
        /// <summary>
        /// SeqAtendimento is int here, while ScaPecaDados keeps it as long.
        /// </summary>
        public int SeqAtendimento { get; set; }
    }

    public class ScaOrdemServicoDetalheResult
    {
        public int Servico { get; set; }
        /// <summary>
        /// UnidadeTempo is decimal, so fractional time units keep exact decimal digits.
        /// </summary>
        public decimal UnidadeTempo { get; set; }
        public string Descricao { get; set; }
    }

    public class ScaItensOrdemServicoResult
    {
        public string CodItem { get; set; }
        public string Codigo { get; set; }
        public string DesItem { get; set; }
        public string Sequencia { get; set; }
        /// <summary>
        /// TipoItem is one char; QtdSg and QtdAssumir are text, unlike the float QtdItem.
        /// </summary>
        public char TipoItem { get; set; }
        public float QtdItem { get; set; }
        public string QtdSg { get; set; }
        public string QtdAssumir { get; set; }
    }

    public class ScaOrdemServicoSituacaoGarantiaResult
    {
        public int SituacaoOs { get; set; }
        public string DesSituacaoOs { get; set; }
        /// <summary>
        /// OrigemCriacao is a single char code beside the numeric and text status of the order.
        /// </summary>
        public char OrigemCriacao { get; set; }
    }

    public class ScaFiltroOrdemServicoRrResult
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int NroOs { get; set; }
        /// <summary>
        /// IdGarantia is long, as in ScaDadosConfimacaoInclusaoGarantiaResult, so ids beyond the
        /// int range fit.
        /// </summary>
        public long IdGarantia { get; set; }
        public string NroRr { get; set; }
        public string DescricaoSituacaoRr { get; set; }
        public string CgcCpf { get; set; }
        public string NomeCliente { get; set; }
        public string Chassi { get; set; }
        public string Placa { get; set; }
    }

    public class ScaParametroValorSaintResult
    {
        /// <summary>
        /// ValorSaint is an int with the time it was last updated, while GetGOPValorSaintResult
        /// carries its value as a double.
        /// </summary>
        public int ValorSaint { get; set; }
        public DateTime DtaAtualizacaoValor { get; set; }
    }

    public class GetGOPValorSaintResult
    {
        public double GetGopValue { get; set; }
        public string GetGOPResult { get; set; }
    }

    public class SetGOPDealerResult
    {
        public string SetGOPDealerSmessage { get; set; }
    }

    public class ScaPecasResult
    {
        [JsonProperty(PropertyName = "description")]
        public string Description { get; set; }
        [JsonProperty(PropertyName = "id")]
        public string Id { get; set; }
        [JsonProperty(PropertyName = "number")]
        public string Number { get; set; }
        /// <summary>
        /// Quantity is double?, so a missing quantity binds to null, the same type as
        /// ScaPecaDados.Quantidade.
        /// </summary>
        [JsonProperty(PropertyName = "quantity")]
        public double? Quantity { get; set; }
        public ScaErroResult Erro { get; set; }

    }

    /// <summary>
    /// Combines stock fields (description, item code, quantity, NroLancamento and the
    /// SeqAtendimento, SeqSolicitacao and SeqPeca numbers) with the string ids JobId, PartId and
    /// LabourId.
    /// </summary>
    public class ScaPecaDados
    {
        public string DesItemEstoque { get; set; }
        public string ItemEstoquePub { get; set; }
        public double? Quantidade { get; set; }
        public int NroLancamento { get; set; }
        public string JobId { get; set; }
        public long SeqAtendimento { get; set; }
        public int SeqSolicitacao { get; set; }
        public int SeqPeca { get; set; }
        public string PartId { get; set; }
        /// <summary>
        /// Codigo da mao de obra cujo o item esta relacionado
        /// </summary>
        public string LabourId { get; set; }
        /// <summary>
        /// Descrição da mão de obra cujo o item esta relacionado
        /// </summary>
        public string LabourDescription { get; set; }
        /// <summary>
        /// Indica se o item é fluido:
        /// P: Item fluido adicionado diretamente à peça, não por meio de mão de obra
        /// F: Item é fluido
        /// N: Item não é fluido
        /// </summary>
        public char? PartFluido { get; set; }
        /// <summary>
        /// Descrição do item.
        /// Caso PartFluido = P, recebe o valor de DES_ITEM_ESTOQUE
        /// </summary>
        public string PartDescription { get; set; }
    }
}
