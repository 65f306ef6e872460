using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Ecommerce
{
    public class PecIntegracoesMlBaseModel
    {
        [Column("ID_INTEGRACAO")]
        public int IdIntegracao { get; set; }
    }
}
