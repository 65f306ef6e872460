/*
 * Describes an operation record identified by Empresa, Revenda and a long Operacao, with its date,
 * a description of up to 30 characters and a user number. The key sits in a base type so that an
 * update can carry the old key apart from the new values, and the update model's constructor
 * merges them. A separate flat type repeats the fields with its own, differently typed
 * mutual-operation field.
 */
namespace MelveLin.DTO.Models.Geral
{
    using MelveLin.Utils.CNPComponentes;
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;

    /// <summary>
    /// Standalone rather than derived from the base model; its mutual-operation field is a required
    /// int named Operacao_Mutuo, while GerOperacaoModel has a nullable long OperacaoMutuo.
    /// </summary>
    public class GerOperacaoDTOModel
    {
        [Required]
        public int Empresa { get; set; }

        [Required]
        public int Revenda { get; set; }

        [Required]
        public long Operacao { get; set; }

        [Required]
        public DateTime DtaOperacao { get; set; }

        [Required]
        [MaxLength(30)]
        public string DesOperacao { get; set; }

        [Required]
        public int Usuario { get; set; }


        [Required]
        public int Operacao_Mutuo { get; set; }

    }

    public class GerOperacaoBaseModel
    {
        [Required]
        public int Empresa { get; set; }

        [Required]
        public int Revenda { get; set; }

        [Required]
        public long Operacao { get; set; }
    }

    public class GerOperacaoModel : GerOperacaoBaseModel
    {
        [Required]
        public DateTime DtaOperacao { get; set; }

        [Required]
        [MaxLength(30)]
        public string DesOperacao { get; set; }

        [Required]
        public int Usuario { get; set; }

        /// <summary>
        /// The only property here with a Column attribute; the others carry no column mapping.
        /// </summary>
        [Column("OPERACAO_MUTUO")]
        public long? OperacaoMutuo { get; set; }
    }

    public class GerOperacaoUpdateModel : GerOperacaoModel
    {
        public int OriginalEmpresa { get; set; }
        public int OriginalRevenda { get; set; }
        public long OriginalOperacao { get; set; }

        /// <summary>
        /// Original key fields come from registroOriginal and all other fields from registroBase.
        /// OperacaoMutuo is not copied, so it stays null whatever registroBase holds. A null
        /// argument throws NullReferenceException on the first property read.
        /// </summary>
        public GerOperacaoUpdateModel(GerOperacaoModel registroBase, GerOperacaoBaseModel registroOriginal)

        {

            this.OriginalEmpresa = registroOriginal.Empresa;

            this.Empresa = registroBase.Empresa;

            this.OriginalRevenda = registroOriginal.Revenda;

            this.Revenda = registroBase.Revenda;

            this.OriginalOperacao = registroOriginal.Operacao;

            this.Operacao = registroBase.Operacao;

            this.DtaOperacao = registroBase.DtaOperacao;

            this.DesOperacao = registroBase.DesOperacao;

            this.Usuario = registroBase.Usuario;

        }
    }
    /// <summary>
    /// Its two properties are exactly the two arguments the update model's constructor takes.
    /// </summary>
    public class GerOperacaoEstruturaUpdateModel
    {
        public GerOperacaoModel NovosDadosRegistro { get; set; }
        public GerOperacaoBaseModel IdentificadorRegistro { get; set; }
    }
}
