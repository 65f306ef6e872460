/*
 * Describes a standard observation text, identified by Empresa, Revenda and ObservacaoPadrao and
 * holding an abbreviated label and the full text. The key lives in a base type so that an update
 * can carry the record's old key separately from its new values. The structure type pairs the two,
 * and the update model's constructor merges them into one flat object with Original-prefixed key
 * fields. A selection type adds the filters used when picking observations.
 */
namespace MelveLin.DTO.Models.Geral
{
    using MelveLin.Utils.CNPComponentes;

    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;

    /// <summary>
    /// Holds only the three key columns, so it is used to identify a row without its text.
    /// </summary>
    public class GerObservacaoPadraoBaseModel
    {
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        [Column("REVENDA")]
        public int Revenda { get; set; }

        [Required]
        [Range(0, 999, ErrorMessage = "Campo pode ter no máximo de 3 digitos")]
        [Column("OBSERVACAO_PADRAO")]
        public int ObservacaoPadrao { get; set; }
    }

    public class GerObservacaoPadraoModel : GerObservacaoPadraoBaseModel
    {
        /// <summary>
        /// Abreviada accepts up to 30 characters and Observacao up to 4000.
        /// </summary>
        [Required]
        [MaxLength(30)]
        [Column("ABREVIADA")]
        public string Abreviada { get; set; }

        [Required]
        [MaxLength(4000)]
        [Column("OBSERVACAO")]
        public string Observacao { get; set; }
    }

    public class GerObservacaoPadraoUpdateModel : GerObservacaoPadraoModel
    {
        public int OriginalEmpresa { get; set; }
        public int OriginalRevenda { get; set; }
        public int OriginalObservacaoPadrao { get; set; }

        /// <summary>
        /// The Original properties are filled only from registroOriginal, and every other property
        /// only from registroBase, so the result can hold an old key and a changed new key at once.
        /// Passing null for either argument throws NullReferenceException on the first property
        /// read. With no parameterless constructor, the type is built through this constructor
        /// rather than by setting properties.
        /// </summary>
        public GerObservacaoPadraoUpdateModel(GerObservacaoPadraoModel registroBase, GerObservacaoPadraoBaseModel registroOriginal)
        {
            this.OriginalEmpresa = registroOriginal.Empresa;
            this.Empresa = registroBase.Empresa;
            this.OriginalRevenda = registroOriginal.Revenda;
            this.Revenda = registroBase.Revenda;
            this.OriginalObservacaoPadrao = registroOriginal.ObservacaoPadrao;
            this.ObservacaoPadrao = registroBase.ObservacaoPadrao;
            this.Abreviada = registroBase.Abreviada;
            this.Observacao = registroBase.Observacao;
        }
    }

    /// <summary>
    /// Its two properties are exactly the two arguments the update model's constructor takes.
    /// </summary>
    public class GerObservacaoPadraoEstruturaUpdateModel
    {
        public GerObservacaoPadraoModel NovosDadosRegistro { get; set; }
        public GerObservacaoPadraoBaseModel IdentificadorRegistro { get; set; }
    }

    public class GerObservacaoPadraoSelRegistro : BuscaSelRegistro
    {
        [Required]
        public int Empresa { get; set; }

        [Required]
        public int Revenda { get; set; }

        /// <summary>
        /// Required never rejects a non-nullable bool, so an omitted MultiplaEscolha becomes false.
        /// </summary>
        [Required]
        public bool MultiplaEscolha { get; set; }

    }
}
