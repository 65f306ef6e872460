/*
 * Adds the IdFila queue id, the IdIntsfpt id and the Path text to the path key.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Ecommerce
{
    public class PecIntegracoesSftpPathModel : PecIntegracoesSftpPathBaseModel
    {
        public int IdFila { get; set; }
        public int IdIntsfpt { get; set; }
        public string Path { get; set; }
    }
}
