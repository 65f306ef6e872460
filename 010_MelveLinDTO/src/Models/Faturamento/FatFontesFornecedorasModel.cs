/*
 * Maps a supplier source row to properties by [Column]: the required FONTE code, an optional
 * CLIENTE, a description and the source type.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Faturamento
{
    public class FatFontesFornecedorasModel
    {
        [Required]
        [Column("FONTE")]
        public int fonte { get; set; }

        [Column("CLIENTE")]
        public int? cliente { get; set; }

        [Column("DES_FONTE")]
        public string desFonte { get; set; }

        [Column("TIPO_FONTE")]
        public int tipoFonte { get; set; }
    }
}
