/*
 * Maps a row that links a queue, ID_FILA, to an application id; each Column attribute names the
 * table column its property binds to.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Ecommerce
{
    public class PecIntegracoesApplicationIdModel
    {
        [Column("ID_APPLIC_ID")]
        public int IdApplicId { get; set; }

        [Column("ID_FILA")]
        public int IdFila { get; set; }

        [Column("APPLICATION_ID")]
        public ApplicationId ApplicationId { get; set; }

        [Column("SOURCE_ID")]
        public string SourceId { get; set; }
    }
}
