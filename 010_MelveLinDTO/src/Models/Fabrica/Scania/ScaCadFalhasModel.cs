/*
 * Holds failure-code data keyed by IdFalha (0 to 999). ScaCadFalhasEstruturaUpdateModel pairs new
 * values with the identifier of the record to change. ScaCadFalhasUpdateModel merges that pair and
 * keeps the old IdFalha in OriginalIdFalha.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Fabrica.Scania
{
    public class ScaCadFalhasBaseModel
    {
        [Required]
        [Range(0, 999, ErrorMessage = "Campo pode ter no máximo de 3 digitos")]
        [Column("ID_FALHA")]
        public int IdFalha { get; set; }
    }

    public class ScaCadFalhasModel : ScaCadFalhasBaseModel
    {
        [Required(ErrorMessage = "O Codigo Falha é obrigatório.")]
        [StringLength(3, ErrorMessage = "O campo {0} não pode exceder {1} caracteres.")]
        [Column("COD_FALHA")]
        public string? CodFalha { get; set; }

        /// <summary>
        /// StringLength counts characters, so a 30-character description passes and 31 characters
        /// fail.
        /// </summary>
        [Required(ErrorMessage = "A Descrição é obrigatório.")]
        [StringLength(30, ErrorMessage = "O campo {0} não pode exceder {1} caracteres.")]
        [Column("DESCRICAO")]
        public string? Descricao { get; set; }

        /// <summary>
        /// An unset Situacao ('\0') becomes a one-character string that matches neither A nor I, so
        /// it fails; lowercase letters fail too.
        /// </summary>
        [Required(ErrorMessage = "A Situação é obrigatória.")]
        [RegularExpression("[AI]",
            ErrorMessage = "Apenas um caracter: A -> Ativo ou I -> Inativo são permitidos. ")]
        [Column("SITUACAO")]
        public char Situacao { get; set; }
        [Column("DTA_INATIVACAO")]
        public DateTime? DtaInativacao { get; set; }
    }

    public class ScaCadFalhasUpdateModel : ScaCadFalhasModel
    {
        public int OriginalIdFalha { get; set; }

        /// <summary>
        /// Every field except OriginalIdFalha comes from registroBase. An original IdFalha of 12
        /// with a new value of 15 yields OriginalIdFalha 12 and IdFalha 15.
        /// </summary>
        public ScaCadFalhasUpdateModel(ScaCadFalhasModel registroBase, ScaCadFalhasBaseModel registroOriginal)
        {
            this.OriginalIdFalha = registroOriginal.IdFalha;
            base.IdFalha = registroBase.IdFalha;
            base.CodFalha = registroBase.CodFalha;
            base.Descricao = registroBase.Descricao;
            base.Situacao = registroBase.Situacao;
            base.DtaInativacao = registroBase.DtaInativacao;
        }
    }

    public class ScaCadFalhasEstruturaUpdateModel
    {
        public ScaCadFalhasModel NovosDadosRegistro { get; set; } = null!;
        public ScaCadFalhasBaseModel IdentificadorRegistro { get; set; } = null!;
    }
}
