/*
 * History entry adding a required Observacao of at most 500 characters, an optional FotoHistorico
 * as raw bytes, and nullable Usuario and UsuarioUltAlterou.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Faturamento
{
    public class FatClienteHistoricoModel : FatClienteHistoricoBaseModel
    {
        /// <summary>
        /// Required rejects null, empty and whitespace-only notes.
        /// </summary>
        [MaxLength(500), Column("OBSERVACAO")]
        [Required]
        public string Observacao { get; set; }

        [Column("FOTO_HISTORICO")]
        public byte[] FotoHistorico { get; set; }

        [Column("USUARIO")]
        public int? Usuario { get; set; }

        [Column("USUARIO_ULT_ALTEROU")]
        public int? UsuarioUltAlterou { get; set; }
    }
}
