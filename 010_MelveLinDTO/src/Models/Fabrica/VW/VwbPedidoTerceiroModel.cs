/*
 * Extends the third-party order key with a required QTD_ITEM from 0 to 99999 and a required
 * document date, plus optional transmission date, transmission number and INCLUIDO flag that
 * default to null.
 */
using System;
using System.ComponentModel.DataAnnotations;
using MelveLin.Utils;

namespace MelveLin.DTO.Models.Fabrica.VW
{
    public class VwbPedidoTerceiroModel : VwbPedidoTerceiroBaseModel
    {
        [Required]
        [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
        [Column("QTD_ITEM")]
        public int QtdItem { get; set; }

        [Required]
        [Column("DTA_DOCUMENTO")]
        public DateTime DtaDocumento { get; set; }

        [Column("DTA_TRANSMISSAO")]
        public DateTime? DtaTransmissao { get; set; }

        [Column("NUM_TRANSMISSAO")]
        public int? NumTransmissao { get; set; }

        [Column("INCLUIDO")]
        public char? Incluido { get; set; }
    }
}
