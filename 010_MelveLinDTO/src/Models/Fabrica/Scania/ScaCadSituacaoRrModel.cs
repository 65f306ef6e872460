/*
 * Holds repair-status data keyed by IdSituacaoRr (0 to 99), with only a code and description and
 * no status or inactivation date. The file also defines the update model and the
 * new-data/identifier pair used for changes.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Fabrica.Scania
{
    public class ScaCadSituacaoRrBaseModel
    {
        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        [Column("ID_SITUACAO_RR")]
        public int IdSituacaoRr { get; set; }

    }

    public class ScaCadSituacaoRrModel : ScaCadSituacaoRrBaseModel
    {
        /// <summary>
        /// MaxLength(2) checks string length during validation, so a 3-character code fails. The
        /// property is non-nullable but uninitialised, so it is null until set and Required rejects
        /// it in that state.
        /// </summary>
        [Required]
        [MaxLength(2)]
        [Column("COD_SITUACAO_RR")]
        public string CodSituacaoRr { get; set; }

        /// <summary>
        /// MaxLength(30) allows up to 30 characters; longer descriptions fail with the attribute's
        /// default message.
        /// </summary>
        [Required]
        [MaxLength(30)]
        [Column("DESC_SITUACAO_RR")]
        public string DescSituacaoRr { get; set; }
    }

    public class ScaCadSituacaoRrUpdateModel : ScaCadSituacaoRrModel // Para ser utilizado no UPDATE
    {
        public int OriginalIdSituacaoRr { get; set; }

        /// <summary>
        /// Copies only the key from registroOriginal and three fields from registroBase; null
        /// arguments throw NullReferenceException.
        /// </summary>
        public ScaCadSituacaoRrUpdateModel(ScaCadSituacaoRrModel registroBase, ScaCadSituacaoRrBaseModel registroOriginal)
        {
            this.OriginalIdSituacaoRr = registroOriginal.IdSituacaoRr;
            base.IdSituacaoRr = registroBase.IdSituacaoRr;
            base.CodSituacaoRr = registroBase.CodSituacaoRr;
            base.DescSituacaoRr = registroBase.DescSituacaoRr;
        }


    }

    //Model para trafegar os dados do Controller para o Service
    public class ScaCadSituacaoRrEstruturaUpdateModel
    {
        public ScaCadSituacaoRrModel NovosDadosRegistro { get; set; } = null!;
        public ScaCadSituacaoRrBaseModel IdentificadorRegistro { get; set; } = null!;
    }
}
