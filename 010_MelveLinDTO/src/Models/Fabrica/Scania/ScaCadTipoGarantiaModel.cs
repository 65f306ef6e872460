/*
 * Holds warranty-type data keyed by IdTipoGarantia, with a 3-character code, a 30-character
 * description and A/I status. Updates travel as a new-data/identifier pair merged by
 * ScaCadTipoGarantiaUpdateModel, which keeps the original key next to the new one.
 * ScaCadTipoGarantiaCodModel holds just the code.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Fabrica.Scania
{
    public class ScaCadTipoGarantiaBaseModel
    {
        /// <summary>
        /// There is no Range here, so any int value passes validation.
        /// </summary>
        [Required]
        [Column("ID_TIPO_GARANTIA")]
        public int IdTipoGarantia { get; set; }
    }

    public class ScaCadTipoGarantiaModel : ScaCadTipoGarantiaBaseModel
    {
        [Required(ErrorMessage = "O Código Tipo Garantia é obrigatório.")]
        [StringLength(3, ErrorMessage = "O campo {0} não pode exceder {1} caracteres. ")]
        [Column("COD_TIPO_GARANTIA")]
        public string? CodTipoGarantia { get; set; }

        [Required(ErrorMessage = "A Descrição é obrigatória.")]
        [StringLength(30, ErrorMessage = "O campo {0} não pode exceder {1} caracteres. ")]
        [Column("DESCRICAO")]
        public string? Descricao { get; set; }

        /// <summary>
        /// Lowercase or unset values fail, because the regex must cover the whole one-character
        /// string.
        /// </summary>
        [Required(ErrorMessage = "A Situação é obrigatória.")]
        [RegularExpression("[AI]", ErrorMessage = "Apenas os caracteres A -> Ativo ou I -> Inativo são permitidos")]
        [Column("SITUACAO")]
        public char Situacao { get; set; }

        [Column("DTA_INATIVACAO")]
        public DateTime? DtaInativacao { get; set; }
    }

    public class ScaCadTipoGarantiaUpdateModel : ScaCadTipoGarantiaModel
    {
        public int OriginalIdTipoGarantia { get; set; }

        /// <summary>
        /// The key from registroOriginal goes to OriginalIdTipoGarantia; everything else, including
        /// the new key, comes from registroBase.
        /// </summary>
        public ScaCadTipoGarantiaUpdateModel(ScaCadTipoGarantiaModel registroBase, ScaCadTipoGarantiaBaseModel registroOriginal)
        {
            this.OriginalIdTipoGarantia = registroOriginal.IdTipoGarantia;
            base.IdTipoGarantia = registroBase.IdTipoGarantia;
            base.CodTipoGarantia = registroBase.CodTipoGarantia;
            base.Descricao = registroBase.Descricao;
            base.Situacao = registroBase.Situacao;
            base.DtaInativacao = registroBase.DtaInativacao;
        }
    }

    public class ScaCadTipoGarantiaEstruturaUpdateModel
    {
        /// <summary>
        /// Both properties start null; null! only quiets nullable warnings.
        /// </summary>
        public ScaCadTipoGarantiaModel NovosDadosRegistro { get; set; } = null!;
        public ScaCadTipoGarantiaBaseModel IdentificadorRegistro { get; set; } = null!;
    }

    //Usado para a pesquisa pelo ListarPorCodigo
    public class ScaCadTipoGarantiaCodModel
    {
        /// <summary>
        /// MaxLength(3) gives the same 3-character cap as StringLength(3) in the full model, but
        /// fails with the attribute's default message.
        /// </summary>
        [Required]
        [MaxLength(3)]
        [Column("COD_TIPO_GARANTIA")]
        public string CodTipoGarantia { get; set; }
    }
}
