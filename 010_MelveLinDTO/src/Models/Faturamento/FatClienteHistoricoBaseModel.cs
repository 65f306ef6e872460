/*
 * Four-part key of a client history entry, made of Cliente, DtaRegistro, Tipo and Sequencia, which
 * the update structures use as the identifier of the row to change.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Faturamento
{
    public class FatClienteHistoricoBaseModel
    {
        [Range(0, 99999999, ErrorMessage = "Campo pode ter no máximo de 8 digitos"), Column("CLIENTE")]
        [Required]
        public int Cliente { get; set; }

        /// <summary>
        /// Non-nullable DateTime, so an omitted value becomes DateTime.MinValue and still satisfies
        /// Required.
        /// </summary>
        [Column("DTA_REGISTRO")]
        [Required]
        public DateTime DtaRegistro { get; set; }

        [Column("TIPO")]
        [Required]
        public char Tipo { get; set; }

        [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos"), Column("SEQUENCIA")]
        [Required]
        public int Sequencia { get; set; }
    }
}
