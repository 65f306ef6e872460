using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Ecommerce
{
    public class PecIntegracoesSftpPathModel : PecIntegracoesSftpPathBaseModel
    {
        [Column("ID_INTSFPT_PATH")]
        public int IdIntsfptPath { get; set; }
        public int IdFila { get; set; }
        public int IdIntsfpt { get; set; }
        public string Path { get; set; }
    }
}
