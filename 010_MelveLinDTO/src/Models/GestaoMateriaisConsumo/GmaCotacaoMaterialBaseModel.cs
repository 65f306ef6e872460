/*
 * Holds the MATERIAL, LANCAMENTO and COTACAO integer columns that GmaCotacaoMaterialModel
 * inherits, kept apart from that class's other fields.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.GestaoMateriaisConsumo
{
    public class GmaCotacaoMaterialBaseModel
    {
        [Column("MATERIAL")]
        public int Material { get; set; }

        [Column("LANCAMENTO")]
        public int Lancamento { get; set; }

        [Column("COTACAO")]
        public int Cotacao { get; set; }
    }
}
