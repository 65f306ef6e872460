/*
 * Holds an item record's company, item and product numbers on top of the base key, each mapped to
 * a named column and bounded by Range to the digit count its message gives.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Tordavo
{
    public class FraItemEstoqueModel : FraItemEstoqueBaseModel
    {
        #region Propriedades

        /// <summary>
        /// Required never fails on a non-nullable int, since it cannot be null, so Range is what
        /// rejects bad input here, and zero passes both.
        /// </summary>
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        [Required]
        [Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
        [Column("ITEM_ESTOQUE")]
        public int ItemEstoque { get; set; }

        /// <summary>
        /// The 12-digit upper bound is past the int range, and the property is long so such values
        /// fit.
        /// </summary>
        [Required]
        [Range(0, 999999999999, ErrorMessage = "Campo pode ter no máximo de 12 digitos")]
        [Column("ID_FRA_PRODUTO")]
        public long IdFraProduto { get; set; }
        public FraItemEstoqueModel() : base()
        { }

        #endregion

    }
}
