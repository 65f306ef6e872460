/*
 * Holds an optional's value for a model, edition and model year in two forms: a plain shape with
 * Edicao as a string, and a column-mapped, validated form with Edicao as a char.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Swashbuckle.AspNetCore.Filters;

namespace MelveLin.DTO.Models.Veiculo
{
    public class VeiOpcionalModeloEdicao
    {
        public int Empresa { get; set; }
        public string Modelo { get; set; }
        public int Opcional { get; set; }
        public string Edicao { get; set; }
        public decimal? ValOpcional { get; set; }
        public int AnoModelo { get; set; }
    }

    public class VeiOpcionalModeloEdicaoModel
    {
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        [Required]
        [MaxLength(20)]
        [Column("MODELO")]
        public string Modelo { get; set; }

        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        [Column("OPCIONAL")]
        public int Opcional { get; set; }

        /// <summary>
        /// Copying from VeiOpcionalModeloEdicao requires reducing the string to one char, and an
        /// empty string has no character to take.
        /// </summary>
        [Required]
        [Column("EDICAO")]
        public char Edicao { get; set; }

        /// <summary>
        /// The range allows up to four digits, so 9999 passes and 10000 fails.
        /// </summary>
        [Required]
        [Range(0, 9999, ErrorMessage = "Campo pode ter no máximo de 4 digitos")]
        [Column("ANO_MODELO")]
        public int AnoModelo { get; set; }

        [Column("VAL_OPCIONAL")]
        public decimal? ValOpcional { get; set; }
    }
}
