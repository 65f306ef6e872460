using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Ecommerce
{
    /// <summary>
    /// Identifies a PEC_INTEGRACOES_ML row: by IdIntegracao when above zero, otherwise by IdIntMl.
    /// </summary>
    public class PecIntegracoesMlBaseModel
    {
        [Column("ID_INT_ML")]
        public int IdIntMl { get; set; }

        [Column("ID_INTEGRACAO")]
        public int IdIntegracao { get; set; }
    }
}
