/*
 * Binds a consult body made of an EMPRESAS list, a DATAAPURACAO string and an optional ID, with
 * DataAnnotations messages for a missing CNPJ or date.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Requests.Faturamento.EFDReinf
{
    /// <summary>
    /// Distinct from EvtSerie4000.Empresa: here the property is named CNPJ and carries [Required].
    /// </summary>
    public class Empresa
    {
        /// <summary>
        /// [Required] rejects null and, by default, empty strings, but only when a validator runs;
        /// Newtonsoft.Json ignores it during deserialization.
        /// </summary>
        [JsonProperty("CNPJ")]
        [Required(ErrorMessage = "Nenhum CNPJ encontrado.")]
        public string CNPJ { get; set; }
    }
    public class FatConsultaAssocDespRepRequest
    {
        /// <summary>
        /// Has no [Required], so a null or empty EMPRESAS list passes validation, and per-item CNPJ
        /// checks apply only if the validator descends into the list.
        /// </summary>
        [JsonProperty("EMPRESAS")]
        public List<Empresa> Empresas { get; set; }

        [JsonProperty("DATAAPURACAO")]
        [Required(ErrorMessage = "Data de apuração não pode ser nula ou vazia.")]
        public string DataApuracao { get; set; }

        [JsonProperty("ID")]
        public string? ID { get; set; }
    }
}
