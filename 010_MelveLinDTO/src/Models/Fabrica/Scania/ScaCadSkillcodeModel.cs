/*
 * Holds skill-code data keyed by IdSkillcode (0 to 99), with a 3-character code, an 80-character
 * description and A/I status. Changes arrive as a new-data/identifier pair.
 * ScaCadSkillcodeUpdateModel merges that pair so the original key stays beside the new one.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Fabrica.Scania
{
    public class ScaCadSkillcodeBaseModel
    {
        [Required(ErrorMessage = "O IdSkillcode é obrigatório.")]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        [Column("ID_SKILLCODE")]
        public int IdSkillcode { get; set; }
    }

    public class ScaCadSkillcodeModel : ScaCadSkillcodeBaseModel
    {
        /// <summary>
        /// Required rejects null, empty or whitespace text; StringLength then caps the text at 3
        /// characters.
        /// </summary>
        [Required(ErrorMessage = "O Codigo Falha é obrigatório.")]
        [StringLength(3, ErrorMessage = "O campo {0} não pode exceder {1} caracteres.")]
        [Column("COD_SKILLCODE")]
        public string? CodSkillcode { get; set; }

        [Required(ErrorMessage = "A Descrição é obrigatório.")]
        [StringLength(80, ErrorMessage = "O campo {0} não pode exceder {1} caracteres.")]
        [Column("DESCRICAO")]
        public string? Descricao { get; set; }

        [Required(ErrorMessage = "A Situação é obrigatória.")]
        [RegularExpression("[AI]",
            ErrorMessage = "Apenas um caracter: A -> Ativo ou I -> Inativo são permitidos.")]
        [Column("SITUACAO")]
        public char Situacao { get; set; }
        [Column("DTA_INATIVACAO")]
        public DateTime? DtaInativacao { get; set; }
    }

    public class ScaCadSkillcodeUpdateModel : ScaCadSkillcodeModel
    {
        public int OriginalIdSkillcode { get; set; }

        /// <summary>
        /// An original IdSkillcode of 2 with a new value of 6 gives OriginalIdSkillcode 2 and
        /// IdSkillcode 6; all other fields come from registroBase.
        /// </summary>
        public ScaCadSkillcodeUpdateModel(ScaCadSkillcodeModel registroBase, ScaCadSkillcodeBaseModel registroOriginal)
        {
            this.OriginalIdSkillcode = registroOriginal.IdSkillcode;
            base.IdSkillcode = registroBase.IdSkillcode;
            base.CodSkillcode = registroBase.CodSkillcode;
            base.Descricao = registroBase.Descricao;
            base.Situacao = registroBase.Situacao;
            base.DtaInativacao = registroBase.DtaInativacao;
        }
    }

    public class ScaCadSkillcodeEstruturaUpdateModel
    {
        /// <summary>
        /// Both start null via null!, so callers must set them before the update model is built.
        /// </summary>
        public ScaCadSkillcodeModel NovosDadosRegistro { get; set; } = null!;
        public ScaCadSkillcodeBaseModel IdentificadorRegistro { get; set; } = null!;
    }
}
