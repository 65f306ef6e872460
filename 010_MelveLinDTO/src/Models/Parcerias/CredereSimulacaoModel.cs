/*
 * Newtonsoft request body for a simulation. JsonProperty maps each Portuguese property name to a
 * snake_case JSON key. CredereSimulacaoModel wraps everything under a single "simulation" object.
 * That object holds the monetary totals, one vehicle, a list of financing conditions and the lead
 * identifier. Nested types are serialized in place, so the JSON mirrors this class tree.
 */
using Newtonsoft.Json;

namespace MelveLin.DTO.Models.Parcerias
{
    /// <summary>
    /// Serializes as {"simulation": {...}}, so the wrapper must be set for the body to carry any
    /// data.
    /// </summary>
    public class CredereSimulacaoModel
    {
        [JsonProperty(PropertyName = "simulation")]
        public SimulationModel Simulacao { get; set; }
    }

    public class SimulationModel
    {
        [JsonProperty(PropertyName = "sync")]
        public bool Sincronizado { get; set; }
        /// <summary>
        /// The monetary fields are int, so only whole units reach the JSON.
        /// </summary>
        [JsonProperty(PropertyName = "assets_value")]
        public int Valor { get; set; }
        [JsonProperty(PropertyName = "seller_cpf")]
        public string? CpfVendedor { get; set; }
        [JsonProperty(PropertyName = "documentation_value")]
        public int ValorDocumentacao { get; set; }
        [JsonProperty(PropertyName = "insurance_value")]
        public int ValorSeguro { get; set; }
        [JsonProperty(PropertyName = "accessory_value")]
        public int ValorAcessorio { get; set; }
        [JsonProperty(PropertyName = "vehicle")]
        public VeiculoSimulacaoModel Veiculo { get; set; }
        /// <summary>
        /// Each entry is one down-payment, financed-amount and installment-count combination. Under
        /// Newtonsoft's default settings a null list is written as null rather than omitted.
        /// </summary>
        [JsonProperty(PropertyName = "conditions")]
        public List<CondicaoSimulacaoModel> Condicao { get; set; }
        [JsonProperty(PropertyName = "all_credit_conditions")]
        public bool CondicaoCredito { get; set; }
        /// <summary>
        /// Holds only the CPF/CNPJ string, sent as "retrieve_lead": {"cpf_cnpj": ...}.
        /// </summary>
        [JsonProperty(PropertyName = "retrieve_lead")]
        public RetrievLeadModel Lead { get; set; }
    }

    public class RetrievLeadModel
    {
        [JsonProperty(PropertyName = "cpf_cnpj")]
        public string CpfCnpj { get; set; }
    }

    public class VeiculoSimulacaoModel
    {
        [JsonProperty(PropertyName = "vehicle_molicar_code")]
        public string CodigoMolicar { get; set; }
        [JsonProperty(PropertyName = "licensing_uf")]
        public string UfEmplacamento { get; set; }
        [JsonProperty(PropertyName = "manufacture_year")]
        public int AnoFabricacao { get; set; }
        [JsonProperty(PropertyName = "model_year")]
        public int AnoModelo { get; set; }
        /// <summary>
        /// This vehicle-level asset_value is a separate key from the simulation-level assets_value,
        /// and each must be filled on its own.
        /// </summary>
        [JsonProperty(PropertyName = "asset_value")]
        public int Valor { get; set; }
        [JsonProperty(PropertyName = "zero_km")]
        public bool ZeroKm { get; set; }
    }

    public class CondicaoSimulacaoModel
    {
        [JsonProperty(PropertyName = "down_payment")]
        public int ValorEntrada { get; set; }
        [JsonProperty(PropertyName = "financed_amount")]
        public int ValorFinanciamento { get; set; }
        [JsonProperty(PropertyName = "installments")]
        public int Parcelas { get; set; }
        [JsonProperty(PropertyName = "include_financial_protection_insurance")]
        public bool IncluirSeguro { get; set; }
        [JsonProperty(PropertyName = "run_pre_approval")]
        public bool PreAprovacao { get; set; }
        [JsonProperty(PropertyName = "quota_preference")]
        public string Quota { get; set; }
    }
}
