using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Ecommerce
{
    public class PecIntegracoesSftpModel : PecIntegracoesSftpBaseModel
    {
        [Column("ID_INTSFPT")]
        public int IdIntsfpt { get; set; }
        public string Descricao { get; set; }
        public string Host { get; set; }
        public int IdIntegracao { get; set; }
        public string Porta { get; set; }
        public string Senha { get; set; }
        public int Usuario { get; set; }
    }
}
