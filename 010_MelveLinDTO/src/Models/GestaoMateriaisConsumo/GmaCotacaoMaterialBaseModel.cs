using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.GestaoMateriaisConsumo
{
    public class GmaCotacaoMaterialBaseModel
    {
        [Column("MATERIAL")]
        public string Material { get; set; }

        [Column("LANCAMENTO")]
        public int Lancamento { get; set; }

        [Column("COTACAO")]
        public string Cotacao { get; set; }
    }
}
