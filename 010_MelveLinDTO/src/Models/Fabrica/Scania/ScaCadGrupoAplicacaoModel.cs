/*
 * Holds application-group data keyed by IdGrupoAplicacao (0 to 99), with code, description and A/I
 * status in the full model. Updates arrive as a new-data/identifier pair.
 * ScaCadGrupoAplicacaoUpdateModel folds that pair into one object carrying both the new and the
 * original key.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Fabrica.Scania
{
    public class ScaCadGrupoAplicacaoBaseModel 
    {
        /// <summary>
        /// On an int, Required always sees a value, so Range is what limits it: 100 fails.
        /// </summary>
        [Required(ErrorMessage = "O IdGrupoAplicacao é obrigatório.")]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        [Column("ID_GRUPO_APLICACAO")]
        public int IdGrupoAplicacao { get; set; }
    }

    public class ScaCadGrupoAplicacaoModel : ScaCadGrupoAplicacaoBaseModel
    {
        /// <summary>
        /// This string is non-nullable but has no initializer, so it holds null until set, and
        /// Required rejects it in that state.
        /// </summary>
        [Required(ErrorMessage = "O Codigo Grupo Aplicação é obrigatório.")]
        [StringLength(3, ErrorMessage = "O campo {0} não pode exceder {1} caracteres.")]
        [Column("COD_GRUPO_APLICACAO")]
        public string CodGrupoAplicacao { get; set; }

        [Required(ErrorMessage = "A Descrição é obrigatório.")]
        [StringLength(30, ErrorMessage = "O campo {0} não pode exceder {1} caracteres.")]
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

    public class ScaCadGrupoAplicacaoUpdateModel : ScaCadGrupoAplicacaoModel
    {
        public int OriginalIdGrupoAplicacao { get; set; }

        /// <summary>
        /// Copies four columns and the new key from registroBase and only the key from
        /// registroOriginal; null arguments throw NullReferenceException.
        /// </summary>
        public ScaCadGrupoAplicacaoUpdateModel(ScaCadGrupoAplicacaoModel registroBase, ScaCadGrupoAplicacaoBaseModel registroOriginal)
        {
            this.OriginalIdGrupoAplicacao = registroOriginal.IdGrupoAplicacao;
            base.IdGrupoAplicacao = registroBase.IdGrupoAplicacao;
            base.CodGrupoAplicacao = registroBase.CodGrupoAplicacao;
            base.Descricao = registroBase.Descricao;
            base.Situacao = registroBase.Situacao;
            base.DtaInativacao = registroBase.DtaInativacao;
        }
    }

    public class ScaCadGrupoAplicacaoEstruturaUpdateModel
    {
        /// <summary>
        /// Both start null through null!, and their types match the two arguments of the update
        /// model's constructor.
        /// </summary>
        public ScaCadGrupoAplicacaoModel NovosDadosRegistro { get; set; } = null!;
        public ScaCadGrupoAplicacaoBaseModel IdentificadorRegistro { get; set; } = null!;
    }
}
