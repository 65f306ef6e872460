/*
 * Carries the filters for a campaign search: company and dealer are marked required, and the
 * remaining fields are optional filters left null when unused.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.CRM
{
    public class BuscarCampanhaRequest
    {
        [Required]
        public int Empresa { get; set; }

        [Required]
        public int Revenda { get; set; }

        public DateTime? DataProcessamento { get; set; }
        /// <summary>
        /// Selected dealers, sales manager and sellers each arrive as a single string rather than a
        /// list.
        /// </summary>
        public string? RevendaSelecionada { get; set; }
        public string? GerenteVendas { get; set; }
        public string? VendedoresSelecionados { get; set; }
        public DateTime? DataInicial { get; set; }
        public DateTime? DataFinal { get; set; }

        /// <summary>
        /// The [SN] pattern limits each flag to S or N, and a null flag passes validation.
        /// </summary>
        [RegularExpression("[SN]", ErrorMessage = "S -> Sim  N -> Não")]
        public char? MalaDireta { get; set; }

        [RegularExpression("[SN]", ErrorMessage = "S -> Sim  N -> Não")]
        public char? Agenda { get; set; }

        [RegularExpression("[SN]", ErrorMessage = "S -> Sim  N -> Não")]
        public char? MalaDiretaAgenda { get; set; }

        [RegularExpression("[SN]", ErrorMessage = "S -> Sim  N -> Não")]
        public char? Aberta { get; set; }
    }
}
