/*
 * Describes one warranty split line on top of its key.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Fabrica.Ixrano
{
    public class ScaDadosGarantiaDesmembraModel : ScaDadosGarantiaDesmembraBaseModel
    {
        /// <summary>
        /// The minimum here is 1, unlike the 0 allowed in ScaDadosGarantiaAtualizacaoModel. An
        /// unset IdGarantia of 0 therefore fails validation.
        /// </summary>
        [Required]
        [Range(1, 9999999999, ErrorMessage = "Campo pode ter no máximo de 10 digitos")]
        [Column("ID_GARANTIA")]
        public long IdGarantia { get; set; }

        /// <summary>
        /// Sequencia also starts at 1, so an unset value of 0 fails.
        /// </summary>
        [Required]
        [Range(1, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        [Column("SEQUENCIA")]
        public int Sequencia { get; set; }

        [Range(1, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
        [Column("ITEM")]
        public int? Item { get; set; }

        /// <summary>
        /// QtdDesmembra allows eleven integer digits and three decimals. Null skips the check.
        /// </summary>
        [Range(0, 99999999999.999, ErrorMessage = "O campo aceita apenas valores entre 0 e 99999999999.999.")]
        [Column("QTD_DESMEMBRA")]
        public double? QtdDesmembra { get; set; }

        [StringLength(11, ErrorMessage = "O campo {0} não pode exceder {1} caracteres. ")]
        [Column("NRO_RR_NOVA")]
        public string NroRrNova { get; set; }

        /// <summary>
        /// Tipo is a non-nullable char. An unset Tipo is '\0', which becomes a one-character string
        /// that fails the match, so only 'P' or 'S' passes.
        /// </summary>
        [RegularExpression("[PS]", ErrorMessage = "Apenas os caracteres P -> Peças ou S -> Serviços são permitidos")]
        [Column("TIPO")]
        public char Tipo { get; set; }

        public ScaDadosGarantiaDesmembraModel()
        {
        }
    }
}
