/*
 * Describes vehicle characteristics with validation limits and database column names. Every
 * property except Localizacao is [Required], the strings carry MaxLength caps, and the four
 * Tributa fields plus CategoriaVeiculo are bounded by Range.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Veiculo
{
    public class CaracteristicasVeiculoModel
    {
        [Required]
        [MaxLength(10)]
        [Column("COR")]
        public string Cor { get; set; }

        /// <summary>
        /// Capped at 17 characters; [Required] rejects an empty or all-whitespace string as well as
        /// null.
        /// </summary>
        [Required]
        [MaxLength(17)]
        [Column("CHASSI")]
        public string Chassi { get; set; }

        /// <summary>
        /// Range(0, 99999) accepts 0 through 99999, at most five digits. A value of 100000 or any
        /// negative value fails with the message shown, and the same rule applies to the other
        /// three Tributa fields.
        /// </summary>
        [Required]
        [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
        [Column("TRIBUTA_VEICULO")]
        public int TributaVeiculo { get; set; }

        [Required]
        [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
        [Column("TRIBUTA_OPCIONAIS")]
        public int TributaOpcionais { get; set; }

        [Required]
        [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
        [Column("TRIBUTA_FRETE")]
        public int TributaFrete { get; set; }

        [Required]
        [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
        [Column("TRIBUTA_SEGURO")]
        public int TributaSeguro { get; set; }
        [Required]
        [MaxLength(2)]
        [Column("SITUACAO")]
        public string Situacao { get; set; }

        [Required]
        [MaxLength(20)]
        [Column("MODELO")]
        public string Modelo { get; set; }

        [Required]
        [MaxLength(900)]
        [Column("DES_VEICULO")]
        public string DesVeiculo { get; set; }

        [Required]
        [Column("NOVO_USADO")]
        public char NovoUsado { get; set; }

        [MaxLength(20)]
        [Column("LOCALIZACAO")]
        public string Localizacao { get; set; }

        /// <summary>
        /// Allows three digits at most: 0 passes, 999 passes and 1000 fails.
        /// </summary>
        [Required]
        [Range(0, 999, ErrorMessage = "Campo pode ter no máximo de 3 digitos")]
        [Column("CATEGORIA_VEICULO")]
        public int CategoriaVeiculo { get; set; }
    }
}
