/*
 * Extends the cotação-material key with QUANTIDADE and APRESENTACAO columns and further line
 * values. Column attributes name the database column for any mapper that honors them.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.GestaoMateriaisConsumo
{
    public class GmaCotacaoMaterialModel : GmaCotacaoMaterialBaseModel
    {
        [Column("QUANTIDADE")]
        public decimal Quantidade { get; set; }

        [Column("APRESENTACAO")]
        public string Apresentacao { get; set; }
        /// <summary>
        /// From here on no Column attribute is set, so these properties declare no column name.
        /// </summary>
        public string DescricaoAdicional { get; set; }
        public string Situacao { get; set; }
        public decimal ValorUnitario { get; set; }
    }
}
