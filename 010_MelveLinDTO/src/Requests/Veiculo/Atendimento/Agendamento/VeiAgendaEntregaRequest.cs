/*
 * Carries optional filters for a vehicle delivery schedule search. Each is nullable and left out
 * of Newtonsoft JSON output while it equals its declared null default. The end date fills itself
 * in from the start date when it is unset, and the letter fields are limited by regular
 * expressions.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Requests.Veiculo.Atendimento.Agendamento
{
    public class VeiAgendaEntregaRequest
    {
        [DefaultValue(null)]
        [JsonProperty("Empresa", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public int? Empresa { get; set; }

        [DefaultValue(null)]
        [JsonProperty("Revenda", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public int? Revenda { get; set; }

        [DefaultValue(null)]
        [JsonProperty("Veiculo", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string Veiculo { get; set; }

        /// <summary>
        /// This property is serialized under the JSON name IdVendedor, not Vendedor; an empty list
        /// is not null, so it is still written.
        /// </summary>
        [DefaultValue(null)]
        [JsonProperty("IdVendedor", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public List<int?> Vendedor { get; set; }

        [DefaultValue(null)]
        [JsonProperty("Proposta", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public int? Proposta { get; set; }

        [DefaultValue(null)]
        [JsonProperty("Usuario", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public int? Usuario { get; set; }

        [DefaultValue(null)]
        [JsonProperty("DataEntregaIni", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public DateTime? DataEntregaIni { get; set; }

        /// <summary>
        /// Backs DataEntregaFin; because the field is internal, code in this assembly can write it
        /// directly and skip the getter's defaulting.
        /// </summary>
        internal DateTime? dataEntregaFin;
        [DefaultValue(null)]
        [JsonProperty("DataEntregaFin", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public DateTime? DataEntregaFin
        {
            // When a start is set and no end is, the getter stores the start plus one day and
            // returns it, so a start at midnight of day D gives midnight of D+1. The stored value
            // stays, so a later change to DataEntregaIni does not move it, and serializing reads
            // this getter and writes the derived end. With no start, the field is returned as is,
            // which may be null.
            get
            {
                if (DataEntregaIni.HasValue)
                {
                    if (!dataEntregaFin.HasValue)
                        dataEntregaFin = DataEntregaIni.Value.AddDays(1);
                }

                return dataEntregaFin;
            }
            // Assigning null clears the end, so the next read with a start present derives it
            // again.
            set
            {

                dataEntregaFin = value;
            }
        }

        /// <summary>
        /// StringLength(1) and the whole-value pattern together allow only "U" or "N"; null passes
        /// both checks.
        /// </summary>
        [DefaultValue(null)]
        [JsonProperty("TipoVenda", DefaultValueHandling = DefaultValueHandling.Ignore)]
        [StringLength(1, ErrorMessage = "O campo permite apenas uma letra.")]
        [RegularExpression("[UN]", ErrorMessage = "Apenas as letras U ou N são permitidas.")]
        public string TipoVenda { get; set; }

        [DefaultValue(null)]
        [JsonProperty("Departamento", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public List<int> Departamento { get; set; }

        [DefaultValue(null)]
        [JsonProperty("Marca", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string Marca { get; set; }

        [DefaultValue(null)]
        [JsonProperty("FisJur", DefaultValueHandling = DefaultValueHandling.Ignore)]
        [RegularExpression("[FJ]", ErrorMessage = "Apenas as letras F ou J são permitidas.")]
        public string FisJur { get; set; }

        /// <summary>
        /// Under DefaultValueHandling.Ignore, false is still written, because only null equals the
        /// declared default.
        /// </summary>
        [DefaultValue(null)]
        [JsonProperty("SomenteCheckListAberto", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public bool? SomenteCheckListAberto { get; set; }

        [DefaultValue(null)]
        [JsonProperty("SomenteNaoEntregue", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public bool? SomenteNaoEntregue { get; set; }

        [DefaultValue(null)]
        [JsonProperty("TodaEmpresa", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public List<int> TodaEmpresa { get; set; }
    }
}
