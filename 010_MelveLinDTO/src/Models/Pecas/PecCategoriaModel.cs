/*
 * Maps a part-category record to its table columns. Also defines a category search filter that
 * carries a company, a dealer and a list of values to leave out.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.DTO.Models.Pecas
{
    public class PecCategoriaModel
    {
        [Required]
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        [Required]
        [Column("CATEGORIA")]
        public int Categoria { get; set; }

        [Required]
        [MaxLength(20)]
        [Column("DES_CATEGORIA")]
        public string DesCategoria { get; set; }

        /// <summary>
        /// Stored as a char here, while PecCategoriaItensModel uses a one-character string.
        /// [Required] on a non-nullable char is always met.
        /// </summary>
        [Required]
        [Column("IDENTIFICACAO")]
        public char Identificacao { get; set; }

        [Column("PCT_MARGEM_LUCRO")]
        public double? PctMargemLucro { get; set; }

        [Column("CATEGORIA_CONTABIL")]
        public int? CategoriaContabil { get; set; }

        [MaxLength(2)]
        [Column("TIPO_ITEM")]
        public string TipoItem { get; set; }

        [MaxLength(3)]
        [Column("GRUPO_DESCONTO")]
        public string GrupoDesconto { get; set; }
    }

    public class PecCategoriaSelRegistroDesconsiderarModel : BuscaSelRegistro
    {
        /// <summary>
        /// Range 0 to 999999 caps Empresa at six digits, and range 0 to 99 caps Revenda at two.
        /// </summary>
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        public int Empresa { get; set; }

        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        public int Revenda { get; set; }

        /// <summary>
        /// Not initialized, so it may be null.
        /// </summary>
        public List<string> Desconsiderar { get; set; }
    }
}
