/*
 * Holds only the ID_INTSFPT_PATH key of an SFTP path row.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Ecommerce
{
    public class PecIntegracoesSftpPathBaseModel
    {
        [Column("ID_INTSFPT_PATH")]
        public int IdIntsfptPath { get; set; }
    }
}
