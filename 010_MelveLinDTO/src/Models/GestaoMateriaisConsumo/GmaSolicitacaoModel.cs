using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.GestaoMateriaisConsumo
{
    /// <summary>
    /// Mapped request record. Empresa, Revenda, Departamento, Usuario and TipoGeracao are required,
    /// and the Range limits cap each code at the digit count named in its message. For example, a
    /// Revenda of 100 fails validation.
    /// </summary>
    public class GmaSolicitacaoModel : GmaSolicitacaoBaseModel
    {
        #region Extradimensionadas

        /// <summary>
        /// EMPRESA;OK
        /// </summary>
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        /// <summary>
        /// REVENDA;OK
        /// </summary>
        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        [Column("REVENDA")]
        public int Revenda { get; set; }

        /// <summary>
        /// DEPARTAMENTO;OK
        /// </summary>
        [Required]
        [Range(0, 999, ErrorMessage = "Campo pode ter no máximo de 3 digitos")]
        [Column("DEPARTAMENTO")]
        public int Departamento { get; set; }

        /// <summary>
        /// USUARIO;OK
        /// </summary>
        [Required]
        [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
        [Column("USUARIO")]
        public int Usuario { get; set; }

        /// <summary>
        /// OBSERVACAO;OK
        /// </summary>
        [MaxLength(4000)]
        [Column("OBSERVACAO")]
        public string Observacao { get; set; }

        /// <summary>
        /// TIPO_GERACAO;OK
        /// </summary>
        [Required]
        [Column("TIPO_GERACAO")]
        public char TipoGeracao { get; set; }

        #endregion

        #region Nao obrigatorios

        /// <summary>
        /// DATA_SOLICITACAO;OK
        /// </summary>
        [Column("DATA_SOLICITACAO")]
        public DateTime? DataSolicitacao { get; set; }

        /// <summary>
        /// ORIGEM;OK
        /// </summary>
        [Column("ORIGEM")]
        public int? Origem { get; set; }

        /// <summary>
        /// VEICULO;OK
        /// </summary>
        [MaxLength(20)]
        [Column("VEICULO")]
        public string Veiculo { get; set; }

        /// <summary>
        /// NRO_OS;OK
        /// </summary>
        [Column("NRO_OS")]
        public int? NroOs { get; set; }

        /// <summary>
        /// DESPESA;OK
        /// </summary>
        [Column("DESPESA")]
        public int? Despesa { get; set; }

        /// <summary>
        /// STATUS;OK
        /// </summary>
        [Column("STATUS")]
        public int? Status { get; set; }

        /// <summary>
        /// PROJETO;OK
        /// </summary>
        [Column("PROJETO")]
        public int? Projeto { get; set; }

        /// <summary>
        /// TIPO;OK
        /// </summary>
        [Column("TIPO")]
        public int? Tipo { get; set; }

        /// <summary>
        /// ORCAMENTO;OK
        /// </summary>
        [Column("ORCAMENTO")]
        public int? Orcamento { get; set; }

        /// <summary>
        /// REVENDA_PROPOSTA;OK
        /// </summary>
        [Column("REVENDA_PROPOSTA")]
        public int? RevendaProposta { get; set; }

        /// <summary>
        /// EMPRESA_PROPOSTA;OK
        /// </summary>
        [Column("EMPRESA_PROPOSTA")]
        public int? EmpresaProposta { get; set; }

        /// <summary>
        /// NRO_PROPOSTA;OK
        /// </summary>
        [Column("NRO_PROPOSTA")]
        public int? NroProposta { get; set; }

        /// <summary>
        /// FORNECEDOR;OK
        /// </summary>
        [Column("FORNECEDOR")]
        public int? Fornecedor { get; set; }

        #endregion

        #region construtores

        /// <summary>
        /// Parameterless constructor, kept so the model can be built by binders and mappers without
        /// arguments.
        /// </summary>
        public GmaSolicitacaoModel() { }

        #endregion
    }

    #region UPDATE MODEL

    /// <summary>
    /// Update record. It carries the key the row had before the edit alongside the new values, so
    /// the primary key itself can be changed by an update.
    /// </summary>
    public class GmaSolicitacaoUpdateModel : GmaSolicitacaoModel
    {
        /// <summary>
        /// Solicitation number of the row being replaced. It is taken from the identifier record,
        /// not from the new data.
        /// </summary>
        public int OriginalNroSolicitacao { get; set; }

        /// <summary>
        /// registroOriginal supplies only the old key, and every other field comes from
        /// registroBase. If a field is added to GmaSolicitacaoModel, it must be copied here too or
        /// updates will reset it to its default.
        /// </summary>
        public GmaSolicitacaoUpdateModel(GmaSolicitacaoModel registroBase, GmaSolicitacaoBaseModel registroOriginal)
        {
            // Both arguments are dereferenced directly, so a null for either one throws
            // NullReferenceException.
            OriginalNroSolicitacao = registroOriginal.NroSolicitacao;
            // The new key may differ from OriginalNroSolicitacao, and that difference is how a
            // renumbering reaches the update.
            NroSolicitacao = registroBase.NroSolicitacao;
            Empresa = registroBase.Empresa;
            Revenda = registroBase.Revenda;
            Departamento = registroBase.Departamento;
            Usuario = registroBase.Usuario;
            Observacao = registroBase.Observacao;
            TipoGeracao = registroBase.TipoGeracao;
            DataSolicitacao = registroBase.DataSolicitacao;
            Origem = registroBase.Origem;
            Veiculo = registroBase.Veiculo;
            NroOs = registroBase.NroOs;
            Despesa = registroBase.Despesa;
            Status = registroBase.Status;
            Projeto = registroBase.Projeto;
            Tipo = registroBase.Tipo;
            Orcamento = registroBase.Orcamento;
            RevendaProposta = registroBase.RevendaProposta;
            EmpresaProposta = registroBase.EmpresaProposta;
            NroProposta = registroBase.NroProposta;
            Fornecedor = registroBase.Fornecedor;
        }
    }

    /// <summary>
    /// Esta classe representa a estrutura para update sem ser o mapeamento da entidade do banco de dados
    /// </summary>
    public class GmaSolicitacaoEstruturaUpdateModel
    {
        /// <summary>
        /// Armazena os novos dados que foram alterados no registro
        /// </summary>
        public GmaSolicitacaoModel NovosDadosRegistro { get; set; }

        /// <summary>
        /// Armazena os dados que serão utilizados como identificadores do registro que será alterado
        /// </summary>
        public GmaSolicitacaoBaseModel IdentificadorRegistro { get; set; }
    }

    #endregion
}
