using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.GestaoMateriaisConsumo
{
    public class GmaMateriaisConsumoRevModel : GmaMateriaisConsumoRevBaseModel
    {
        [Column("MATERIAL")]
        public int Material { get; set; }

        [Column("EMPRESA")]
        public int Empresa { get; set; }

        [Column("REVENDA")]
        public int Revenda { get; set; }

        [Column("QTD_CONTABIL")]
        public int QtdContabil { get; set; }

        [Column("QTD_REQUISITADA")]
        public int QtdRequisitada { get; set; }

        [Column("CUSTO")]
        public int Custo { get; set; }
    }
}
