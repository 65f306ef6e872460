/*
 * Client image row with raw image bytes, a description of up to 40 characters and an optional
 * date.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Faturamento
{
    public class FatClienteImagemModel : FatClienteImagemBaseModel
    {
        /// <summary>
        /// MaxLength(-1) sets no upper limit on the byte count.
        /// </summary>
        [MaxLength(-1), Column("IMAGEM")]
        public byte[] Imagem { get; set; }

        [MaxLength(40), Column("DES_IMAGEM")]
        public string DesImagem { get; set; }

        [Column("DTA_IMAGEM")]
        public DateTime? DtaImagem { get; set; }
    }
}
