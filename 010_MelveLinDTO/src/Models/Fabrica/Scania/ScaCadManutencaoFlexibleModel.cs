/*
 * Holds flexible-maintenance data keyed by IdManutencao, with a 15-character code, a 100-character
 * description and A/I status. An update is sent as new data plus identifier and merged by
 * ScaCadManutencaoFlexibleUpdateModel, which keeps the original key apart from the new one.
 * ScaCadManutencaoFlexibleCodModel holds only the code.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Fabrica.Scania
{
    public class ScaCadManutencaoFlexibleBaseModel
    {
        /// <summary>
        /// There is no Range here, so any int, including a negative one, passes validation.
        /// </summary>
        [Required]
        [Column("ID_MANUTENCAO")]
        public int IdManutencao { get; set; }
    }

    public class ScaCadManutencaoFlexibleModel : ScaCadManutencaoFlexibleBaseModel
    {
        /// <summary>
        /// Required has no custom message here, so the attribute's default text is used when the
        /// code is missing.
        /// </summary>
        [Required]
        [StringLength(15, ErrorMessage = "O campo {0} não pode exceder {1} caracteres. ")]
        [Column("COD_MANUTENCAO")]
        public string? CodManutencao { get; set; }

        [Required(ErrorMessage = "A Descrição é obrigatória.")]
        [StringLength(100, ErrorMessage = "O campo {0} não pode exceder {1} caracteres. ")]
        [Column("DESCRICAO")]
        public string? Descricao { get; set; }

        [Required(ErrorMessage = "A Situação é obrigatória.")]
        [RegularExpression("[AI]",
            ErrorMessage = "Apenas os caracteres A -> Ativo ou I -> Inativo são permitidos")]
        [Column("SITUACAO")]
        public char Situacao { get; set; }
        [Column("DTA_INATIVACAO")]
        public DateTime? DtaInativacao { get; set; }
    }

    public class ScaCadManutencaoFlexibleUpdateModel : ScaCadManutencaoFlexibleModel
    {
        public int OriginalIdManutencao { get; set; }

        /// <summary>
        /// An original key of 8 and a new key of 9 give OriginalIdManutencao 8 and IdManutencao 9;
        /// the other fields come from registroBase.
        /// </summary>
        public ScaCadManutencaoFlexibleUpdateModel(ScaCadManutencaoFlexibleModel registroBase, ScaCadManutencaoFlexibleBaseModel registroOriginal)
        {
            this.OriginalIdManutencao = registroOriginal.IdManutencao;
            base.IdManutencao = registroBase.IdManutencao;
            base.CodManutencao = registroBase.CodManutencao;
            base.Descricao = registroBase.Descricao;
            base.Situacao = registroBase.Situacao;
            base.DtaInativacao = registroBase.DtaInativacao;
        }
    }

    public class ScaCadManutencaoFlexibleEstruturaUpdateModel
    {
        public ScaCadManutencaoFlexibleModel NovosDadosRegistro { get; set; } = null!;
        public ScaCadManutencaoFlexibleBaseModel IdentificadorRegistro { get; set; } = null!;
    }

    public class ScaCadManutencaoFlexibleCodModel
    {
        /// <summary>
        /// Uses the same limits as CodManutencao in the full model, so a code that is valid here is
        /// valid there.
        /// </summary>
        [Required]
        [StringLength(15, ErrorMessage = "O campo {0} não pode exceder {1} caracteres. ")]
        [Column("COD_MANUTENCAO")]
        public string? CodManutencao { get; set; }
    }
}
