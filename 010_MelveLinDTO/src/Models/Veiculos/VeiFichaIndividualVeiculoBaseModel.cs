/*
 * Holds four required key fields, each mapped to an upper-case column and bounded by a digit range
 * or a 20-character limit.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Veiculos
{
    public class VeiFichaIndividualVeiculoBaseModel
    {
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        [Column("REVENDA")]
        public int Revenda { get; set; }

        [Required]
        [MaxLength(20)]
        [Column("VEICULO")]
        public string Veiculo { get; set; }

        /// <summary>
        /// 9999999999 is a long literal, so this selects Range's double overload. Required never
        /// fails on these value-type properties because they cannot be null.
        /// </summary>
        [Required]
        [Range(0, 9999999999, ErrorMessage = "Campo pode ter no máximo de 10 digitos")]
        [Column("NUMERO_FICHA")]
        public long NumeroFicha { get; set; }
    }
}
