/*
 * Declares Newtonsoft.Json contracts for a parts-separation report. One header type holds company,
 * budget, order, prism, customer, contact and user fields. Two line types each hold location,
 * quantity, item code and description. None of these types has behaviour; each only maps
 * properties to JSON keys.
 */
using Newtonsoft.Json;

namespace MelveLin.DTO.Models.Oficina
{
    public class DadosIniciaisRelatorioSeparacaoPecasModel
    {
        [JsonProperty("nomefantasia")]
        public virtual string NomeFantasia { get; set; }
        [JsonProperty("razaosocial")]
        public virtual string RazaoSocial { get; set; }
        /// <summary>
        /// The nullable ints let an absent or null JSON value stay null instead of becoming 0.
        /// </summary>
        [JsonProperty("orcamento")]
        public virtual int? Orcamento { get; set; }
        [JsonProperty("nroos")]
        public virtual int? NroOs { get; set; }
        [JsonProperty("nroprisma")]
        public virtual int? NroPrisma { get; set; }
        [JsonProperty("corprisma")]
        public virtual string CorPrisma { get; set; }
        [JsonProperty("codcliente")]
        public virtual int? CodCliente { get; set; }
        [JsonProperty("nomecliente")]
        public virtual string NomeCliente { get; set; }
        [JsonProperty("contato")]
        public virtual long? Contato { get; set; }
        [JsonProperty("username")]
        public virtual string? UserName { get; set; }
    }

    /// <summary>
    /// This class uses the same four JSON keys as ComPecasCompraModel, so a payload for one
    /// deserializes into the other.
    /// </summary>
    public class ConPecasOsModel
    {
        [JsonProperty("locacao")]
        public virtual string Locacao { get; set; }
        [JsonProperty("quantidade")]
        public virtual decimal? Quantidade { get; set; }
        [JsonProperty("coditem")]
        public virtual string CodItem { get; set; }
        [JsonProperty("descitem")]
        public virtual string DescItem { get; set; }
    }

    public class ComPecasCompraModel
    {
        [JsonProperty("locacao")]
        public virtual string Locacao { get; set; }
        [JsonProperty("quantidade")]
        public virtual decimal? Quantidade { get; set; }
        /// <summary>
        /// The nullable annotation is a compile-time hint only and does not change how Newtonsoft
        /// reads or writes the value.
        /// </summary>
        [JsonProperty("coditem")]
        public virtual string? CodItem { get; set; }
        [JsonProperty("descitem")]
        public virtual string? DescItem { get; set; }
    }
}
