/*
 * Maps one Obvavex service order to JSON, one property per key, with no behaviour of its own.
 * PecaOrdemServicoModel and ServicoModel repeat the atualizacao, dealer_code, dealer_cnpj, chassi
 * and ordem_nu keys, and those are the values that tie a part or service line back to this order.
 * Here ordem_nu is an int while both line models hold it as a string, so matching them takes a
 * conversion. Among the value types, only the forecast, closing and print dates and requisicao
 * accept JSON null.
 */
using Newtonsoft.Json;
using System;

namespace MelveLin.DTO.Models.Fabrica.Obvavex
{
    /// <summary>
    /// Service order exchanged with the Obvavex integration through Newtonsoft.Json, keyed by the
    /// snake_case names in the JsonProperty attributes. If a non-nullable value-type field such as
    /// a date or number arrives as JSON null, Newtonsoft throws. If the field is absent, it keeps
    /// its default value.
    /// </summary>
    public class OrdemServicoModel
    {
        /// <summary>
        /// When the key is absent this stays DateTime.MinValue, so a missing update stamp can only
        /// be spotted by comparing with that value, not by a null check.
        /// </summary>
        [JsonProperty("atualizacao")]
        public DateTime Atualizacao { get; set; }
        [JsonProperty("dealer_code")]
        public string NumeroDN { get; set; }
        [JsonProperty("dealer_cnpj")]
        public string CNPJ { get; set; }
        [JsonProperty("chassi")]
        public string Chassi { get; set; }
        [JsonProperty("placa")]
        public string Placa { get; set; }
        [JsonProperty("modelo_ds")]
        public string Modelo { get; set; }
        /// <summary>
        /// An absent key leaves 0, which reads the same as a vehicle reported with zero kilometres.
        /// </summary>
        [JsonProperty("kilometragem")]
        public int Kilometragem { get; set; }
        [JsonProperty("imobilizado")]
        public string Imobilizado { get; set; }
        /// <summary>
        /// The budget, order number and order type are plain ints, so each defaults to 0 when its
        /// key is missing.
        /// </summary>
        [JsonProperty("orcamento_nu")]
        public int Orcamento { get; set; }
        /// <summary>
        /// The line models read the same ordem_nu key into a string, so an int such as 4512 here
        /// has to become "4512" there before the values can be compared.
        /// </summary>
        [JsonProperty("ordem_nu")]
        public int NroOrdemServico { get; set; }
        [JsonProperty("ordem_tp")]
        public int TipoOrdemServico { get; set; }
        [JsonProperty("ordem_nm")]
        public string NomeOS { get; set; }
        [JsonProperty("situacao")]
        public string Situacao { get; set; }
        [JsonProperty("pagamento")]
        public string Pagamento { get; set; }
        [JsonProperty("reclamacao")]
        public string Reclamacao { get; set; }
        /// <summary>
        /// Unlike the three dates below it, the opening date is not nullable, so every order
        /// carries one, even if it is only the DateTime.MinValue default.
        /// </summary>
        [JsonProperty("abertura_dt")]
        public DateTime Abertura { get; set; }
        /// <summary>
        /// The forecast, closing and print dates are nullable, so an order that is still open can
        /// send null for them without failing deserialization.
        /// </summary>
        [JsonProperty("previsao_dt")]
        public DateTime? Previsao { get; set; }
        [JsonProperty("encerramento_dt")]
        public  DateTime? Encerramento { get; set; }
        [JsonProperty("impressao_dt")]
        public DateTime? Impressao { get; set; }
        [JsonProperty("consultor_doc")]
        public string Consultor { get; set; }
        [JsonProperty("consultor_nm")]
        public string NomeConsultor { get; set; }
        [JsonProperty("tecnico_doc")]
        public string DocTecnico { get; set; }
        [JsonProperty("tecnico_nm")]
        public string NomeTecnico { get; set; }
        /// <summary>
        /// This is int? here but a string in PecaOrdemServicoModel, so linking a requisition from
        /// one model to the other needs a conversion.
        /// </summary>
        [JsonProperty("requisicao")]
        public int? Requisicao { get; set; }
        [JsonProperty("cliente_doc")]
        public string DocCliente { get; set; }
        [JsonProperty("cliente_nm")]
        public string NomeCliente { get; set; }
        [JsonProperty("cliente_cep")]
        public string CEPCliente { get; set; }
        [JsonProperty("cliente_uf")]
        public string UFCliente { get; set; }
        [JsonProperty("cliente_cidade")]
        public string CidadeCliente { get; set; }
        [JsonProperty("cliente_end")]
        public string EnderecoCliente { get; set; }
        [JsonProperty("cliente_bairro")]
        public string BairroCliente { get; set; }
        [JsonProperty("cliente_res")]
        public string TelefoneCliente { get; set; }
        [JsonProperty("cliente_com")]
        public string TelComercialCliente { get; set; }
        [JsonProperty("cliente_cel")]
        public string CelularCliente { get; set; }
        [JsonProperty("cliente_mail")]
        public string EmailCliente { get; set; }
        [JsonProperty("condutor_doc")]
        public string DocCondutor { get; set; }
        [JsonProperty("condutor_nm")]
        public string NomeCondutor { get; set; }
        [JsonProperty("condutor_cep")]
        public string CepCondutor { get; set; }
        [JsonProperty("condutor_uf")]
        public string UFCondutor { get; set; }
        [JsonProperty("condutor_cidade")]
        public string CidadeCondutor { get; set; }
        [JsonProperty("condutor_end")]
        public string EnderecoCondutor { get; set; }
        [JsonProperty("condutor_bairro")]
        public string BairroCondutor { get; set; }
        [JsonProperty("condutor_res")]
        public string TelefoneCondutor { get; set; }
        [JsonProperty("condutor_com")]
        public string ComercialCondutor { get; set; }
        [JsonProperty("condutor_cel")]
        public string CelularCondutor { get; set; }
        [JsonProperty("condutor_mail")]
        public string EmailCondutor { get; set; }
        /// <summary>
        /// The parts and services totals are doubles, the same type as the quantity, unit and
        /// discount values in the line models, so they can be combined in arithmetic without casts.
        /// </summary>
        [JsonProperty("valor_pecas")]
        public double ValorPecas { get; set; }
        [JsonProperty("valor_servicos")]
        public double ValorServicos { get; set; }
    }
}
