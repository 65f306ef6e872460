using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Ecommerce
{
    public class PecIntegracoesMlModel : PecIntegracoesMlBaseModel
    {
        [Column("ID_INT_ML")]
        public int IdIntMl { get; set; }
    }
}
