/*
 * Request with the company, dealer, user, client, contact and two transaction types for
 * CriaAdjudicacaoImpostos, plus an optional processing date.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Pecas.Compartilhado
{
    public class CriaAdjudicacaoImpostosRequest
    {
        /// <summary>
        /// Int and long are never null, so [Required] accepts 0 on these fields; only the two
        /// strings can fail it, when null or empty.
        /// </summary>
        [Required]
        public int Empresa { get; set; }

        [Required]
        public int Revenda { get; set; }

        [Required]
        public int Usuario { get; set; }

        [Required]
        public int Cliente { get; set; }

        [Required]
        public long Contato { get; set; }

        [Required]
        public string TipoTransacaoNota1 { get; set; }

        [Required]
        public string TipoTransacaoNota2 { get; set; }

        public DateTime? DataProcessamento { get; set; }
    }
}
