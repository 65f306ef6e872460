using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Ecommerce
{
    public class PecIntegracoesSftpModel : PecIntegracoesSftpBaseModel
    {
        [Column("ID_INTSFPT")]
        public int IdIntsfpt { get; set; }
    }
}
