/*
 * Holds the values that identify one romaneio entry; every value but DtaRequisicao carries
 * Required for DataAnnotations validation.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Pecas
{
    public class PecIdentificadorRomaneioModel
    {
        [Required]
        public int Empresa { get; set; }

        [Required]
        public int Revenda { get; set; }

        [Required]
        public long Romaneio { get; set; }

        [Required]
        public char Origem { get; set; }

        [Required]
        public char TipoOrigem { get; set; }

        [Required]
        public int Usuario { get; set; }

        /// <summary>
        /// Nullable and not Required, so a request may leave it out.
        /// </summary>
        public DateTime? DtaRequisicao { get; set; }
    }
}
