using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.GestaoMateriaisConsumo
{
    public class GmaParametroModel : GmaParametroBaseModel
    {
        [Column("GRUPO")]
        public string Grupo { get; set; }

        [Column("SUB_GRUPO")]
        public string SubGrupo { get; set; }

        [Column("CATEGORIA")]
        public string Categoria { get; set; }

        [Column("UTILIZA_EMPENHO")]
        public char UtilizaEmpenho { get; set; }

        [Column("PARAMETRO")]
        public int Parametro { get; set; }
    }
}
