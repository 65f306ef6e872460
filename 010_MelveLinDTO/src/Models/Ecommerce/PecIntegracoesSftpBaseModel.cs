using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Ecommerce
{
    public class PecIntegracoesSftpBaseModel
    {
        [Column("ID_INTEGRACAO")]
        public int IdIntegracao { get; set; }
    }
}
