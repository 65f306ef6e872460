/*
 * Describes one record of a technician's work on a service order as exchanged in JSON. Each
 * JsonProperty attribute fixes the key, so renaming a C# property leaves the wire format
 * unchanged, while editing an attribute string changes which key is read and written.
 */
using System;
using Newtonsoft.Json;

namespace MelveLin.DTO.Models.Fabrica.Obvavex
{
    public class ApontamentoOrdemServicoModel
    {
        [JsonProperty("atualizacao")]
        public DateTime Atualizacao { get; set; }

        /// <summary>
        /// Several keys differ from their property names, such as dealer_code for NumeroDN and
        /// servico_nm for Descricao, so match payloads by key.
        /// </summary>
        [JsonProperty("dealer_code")]
        public string NumeroDN { get; set; }

        [JsonProperty("dealer_cnpj")]
        public string CNPJ { get; set; }

        [JsonProperty("chassi")]
        public string Chassi { get; set; }

        [JsonProperty("ordem_nu")]
        public string NroOS { get; set; }

        [JsonProperty("apontamento")]
        public string Apontamento { get; set; }

        [JsonProperty("tecnico_doc")]
        public string TecnicoId { get; set; }

        [JsonProperty("tecnico_nm")]
        public string TecnicoNome { get; set; }

        [JsonProperty("funcao")]
        public string Categoria { get; set; }

        [JsonProperty("servico_id")]
        public string ServicoId { get; set; }

        [JsonProperty("servico_nm")]
        public string Descricao { get; set; }

        /// <summary>
        /// DtInicio and DtFim are non-nullable, so an absent key leaves DateTime.MinValue.
        /// </summary>
        [JsonProperty("dt_inicio")]
        public DateTime DtInicio { get; set; }

        [JsonProperty("dt_fim")]
        public DateTime DtFim { get; set; }

        [JsonProperty("tempo_aplicado")]
        public double TempoAplicado { get; set; }

        [JsonProperty("tempo_vendido")]
        public double TempoVendido { get; set; }

        [JsonProperty("tempo_padrao")]
        public double TempoPadrao { get; set; }
    }
}
