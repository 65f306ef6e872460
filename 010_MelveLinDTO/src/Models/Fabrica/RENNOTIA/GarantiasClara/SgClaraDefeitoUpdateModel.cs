/*
 * Holds the values for updating one defect row: each mapped property names its database column,
 * and validation limits numbers by digit count and text by length. The four Original* integers
 * share names with Empresa, Revenda, NroOs and Linha but carry no mapping or checks.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Fabrica.RENNOTIA.GarantiasClara
{
    public class SgClaraDefeitoUpdateModel
    {
        /// <summary>
        /// Range is inclusive, so 0 through 999999 passes and -1 fails; Required never fails on an
        /// int, which always holds a value.
        /// </summary>
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        [Column("REVENDA")]
        public int Revenda { get; set; }

        [Required]
        [Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
        [Column("NRO_OS")]
        public int NroOs { get; set; }

        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        [Column("LINHA")]
        public int Linha { get; set; }

        /// <summary>
        /// Required rejects null, empty and whitespace-only text before MaxLength caps it at seven
        /// characters.
        /// </summary>
        [Required]
        [MaxLength(7)]
        [Column("DEFEITO")]
        public string Defeito { get; set; }

        [Required]
        [Column("TIPO_REPARO")]
        public char TipoReparo { get; set; }
        
        [Required]
        [Column("MSG_PRE_DEF")]
        public char MsgPreDef { get; set; }

        [MaxLength(4000)]
        [Column("DESCRICAO_DEFEITO")]
        public string DescricaoDefeito { get; set; }

        public int OriginalEmpresa { get; set; }
        public int OriginalRevenda { get; set; }
        public int OriginalNroOs { get; set; }
        public int OriginalLinha { get; set; }
    }
}
