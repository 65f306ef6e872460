namespace MelveLin.DTO.Models.Financeiro.MelveLin.DTO.Models.FinTituloImportacaoModel
{
    #region using diretivas
    using System;
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;

    #endregion

    /// <summary>
    /// One imported slip row. It holds the key from the base class, plus the matched title, the raw
    /// file lines, and the import and processing stamps. Every field added here is nullable, so a
    /// row can exist before it is matched or processed.
    /// </summary>
    public class FinTituloImportacaoModel : FinTituloImportacaoBaseModel
    {
        #region propriedades publicas

        /// <summary>
        /// Obtém ou define o valor da propriedade DtaImportacao.
        /// </summary>
        [Column("DTA_IMPORTACAO")]
        public DateTime? DtaImportacao { get; set; }

        /// <summary>
        /// Obtém ou define o valor da propriedade UsuarioImportacao.
        /// </summary>
        [Column("USUARIO_IMPORTACAO")]
        public int? UsuarioImportacao { get; set; }

        /// <summary>
        /// Obtém ou define o valor da propriedade DtaPagamento.
        /// </summary>
        [Column("DTA_PAGAMENTO")]
        public DateTime? DtaPagamento { get; set; }

        /// <summary>
        /// Obtém ou define o valor da propriedade OcorrenciaBanco.
        /// </summary>
        [MaxLength(3)]
        [Column("OCORRENCIA_BANCO")]
        public string? OcorrenciaBanco { get; set; }

        /// <summary>
        /// Obtém ou define o valor da propriedade EmpresaTitulo.
        /// </summary>
        [Column("EMPRESA_TITULO")]
        public int? EmpresaTitulo { get; set; }

        /// <summary>
        /// Obtém ou define o valor da propriedade RevendaTitulo.
        /// </summary>
        [Column("REVENDA_TITULO")]
        public int? RevendaTitulo { get; set; }

        /// <summary>
        /// Obtém ou define o valor da propriedade Titulo.
        /// </summary>
        [Column("TITULO")]
        public long? Titulo { get; set; }

        /// <summary>
        /// Obtém ou define o valor da propriedade DuplicataTitulo.
        /// </summary>
        [MaxLength(2)]
        [Column("DUPLICATA_TITULO")]
        public string? DuplicataTitulo { get; set; }

        /// <summary>
        /// Obtém ou define o valor da propriedade ClienteTitulo.
        /// </summary>
        [Column("CLIENTE_TITULO")]
        public int? ClienteTitulo { get; set; }

        /// <summary>
        /// Obtém ou define o valor da propriedade TipoTitulo.
        /// </summary>
        [MaxLength(2)]
        [Column("TIPO_TITULO")]
        public string? TipoTitulo { get; set; }

        /// <summary>
        /// Obtém ou define o valor da propriedade Valor.
        /// </summary>
        [Column("VALOR")]
        public decimal? Valor { get; set; }

        /// <summary>
        /// Obtém ou define o valor da propriedade LinhaArquivo.
        /// </summary>
        [MaxLength(500)]
        [Column("LINHA_ARQUIVO")]
        public string? LinhaArquivo { get; set; }

        /// <summary>
        /// Obtém ou define o valor da propriedade Situacao.
        /// </summary>
        [Column("SITUACAO")]
        public char? Situacao { get; set; }

        /// <summary>
        /// Obtém ou define o valor da propriedade DtaProcessamento.
        /// </summary>
        [Column("DTA_PROCESSAMENTO")]
        public DateTime? DtaProcessamento { get; set; }

        /// <summary>
        /// Obtém ou define o valor da propriedade UsuarioProcessamento.
        /// </summary>
        [Column("USUARIO_PROCESSAMENTO")]
        public int? UsuarioProcessamento { get; set; }

        /// <summary>
        /// Obtém ou define o valor da propriedade DtaVencimento.
        /// </summary>
        [Column("DTA_VENCIMENTO")]
        public DateTime? DtaVencimento { get; set; }

        /// <summary>
        /// Obtém ou define o valor da propriedade CodigoMovimento.
        /// </summary>
        [MaxLength(4)]
        [Column("CODIGO_MOVIMENTO")]
        public string? CodigoMovimento { get; set; }

        /// <summary>
        /// Obtém ou define o valor da propriedade NumeroDocumentoDda.
        /// </summary>
        [MaxLength(20)]
        [Column("NUMERO_DOCUMENTO_DDA")]
        public string? NumeroDocumentoDda { get; set; }

        /// <summary>
        /// Obtém ou define o valor da propriedade CpfCnpjSacadoravalista.
        /// </summary>
        [MaxLength(15)]
        [Column("CPF_CNPJ_SACADORAVALISTA")]
        public string? CpfCnpjSacadoravalista { get; set; }

        /// <summary>
        /// Obtém ou define o valor da propriedade NomeSacadoravalista.
        /// </summary>
        [MaxLength(40)]
        [Column("NOME_SACADORAVALISTA")]
        public string? NomeSacadoravalista { get; set; }

        /// <summary>
        /// Obtém ou define o valor da propriedade LinhaArquivoSegH.
        /// </summary>
        [MaxLength(500)]
        [Column("LINHA_ARQUIVO_SEG_H")]
        public string? LinhaArquivoSegH { get; set; }

        #endregion

        #region construtores

        /// <summary>
        /// Inicia uma nova instância da classe <see cref="FinTituloImportacaoModel"/>.
        /// </summary>
        public FinTituloImportacaoModel()
        {
        }

        #endregion
    }

    /// <summary>
    /// Carries the new values in the inherited properties and the key the row had before the edit
    /// in the Original* properties. An update can then find the row by its old key even when the
    /// key columns themselves change.
    /// </summary>
    public class FinTituloImportacaoUpdateModel : FinTituloImportacaoModel
    {
        #region propriedades publicas

        /// <summary>
        /// Obtém ou define o valor da propriedade OriginalEmpresa.
        /// </summary>
        public int OriginalEmpresa { get; set; }

        /// <summary>
        /// Obtém ou define o valor da propriedade OriginalRevenda.
        /// </summary>
        public int OriginalRevenda { get; set; }

        /// <summary>
        /// Obtém ou define o valor da propriedade OriginalTipo.
        /// </summary>
        public string OriginalTipo { get; set; }

        /// <summary>
        /// Obtém ou define o valor da propriedade OriginalBanco.
        /// </summary>
        public int OriginalBanco { get; set; }

        /// <summary>
        /// Obtém ou define o valor da propriedade OriginalNossoNumero.
        /// </summary>
        public long OriginalNossoNumero { get; set; }

        /// <summary>
        /// Obtém ou define o valor da propriedade OriginalCpfCnpj.
        /// </summary>
        public string OriginalCpfCnpj { get; set; }

        /// <summary>
        /// Obtém ou define o valor da propriedade OriginalCodigoBarra.
        /// </summary>
        public string OriginalCodigoBarra { get; set; }

        #endregion

        #region construtores

        /// <summary>
        /// Inicia uma nova instância da classe <see cref="FinTituloImportacaoUpdateModel"/>.
        /// </summary>
        public FinTituloImportacaoUpdateModel(FinTituloImportacaoModel registroBase, FinTituloImportacaoBaseModel registroOriginal)
        {
            // Each key pair is read from two sources. Original* comes from registroOriginal and
            // the current value comes from registroBase. If either argument is null, this
            // constructor throws a NullReferenceException.
            this.OriginalEmpresa = registroOriginal.Empresa;
            this.Empresa = registroBase.Empresa;

            this.OriginalRevenda = registroOriginal.Revenda;
            this.Revenda = registroBase.Revenda;

            this.OriginalTipo = registroOriginal.Tipo;
            this.Tipo = registroBase.Tipo;

            // A null Banco in the identifier becomes 0 here, so the old key holds 0 and not null.
            // For example, Banco = null gives OriginalBanco = 0.
            this.OriginalBanco = registroOriginal.Banco.GetValueOrDefault();
            this.Banco = registroBase.Banco;

            // A null NossoNumero is mapped to 0 in the same way, because OriginalNossoNumero is
            // not nullable.
            this.OriginalNossoNumero = registroOriginal.NossoNumero.GetValueOrDefault();
            this.NossoNumero = registroBase.NossoNumero;

            this.OriginalCpfCnpj = registroOriginal.CpfCnpj;
            this.CpfCnpj = registroBase.CpfCnpj;

            this.OriginalCodigoBarra = registroOriginal.CodigoBarra;
            this.CodigoBarra = registroBase.CodigoBarra;

            // All fields outside the key come only from registroBase. registroOriginal is used for
            // nothing but the Original* values.
            this.DtaImportacao = registroBase.DtaImportacao;

            this.UsuarioImportacao = registroBase.UsuarioImportacao;

            this.DtaPagamento = registroBase.DtaPagamento;

            this.OcorrenciaBanco = registroBase.OcorrenciaBanco;

            this.EmpresaTitulo = registroBase.EmpresaTitulo;

            this.RevendaTitulo = registroBase.RevendaTitulo;

            this.Titulo = registroBase.Titulo;

            this.DuplicataTitulo = registroBase.DuplicataTitulo;

            this.ClienteTitulo = registroBase.ClienteTitulo;

            this.TipoTitulo = registroBase.TipoTitulo;

            this.Valor = registroBase.Valor;

            this.LinhaArquivo = registroBase.LinhaArquivo;

            this.Situacao = registroBase.Situacao;

            this.DtaProcessamento = registroBase.DtaProcessamento;

            this.UsuarioProcessamento = registroBase.UsuarioProcessamento;

            this.DtaVencimento = registroBase.DtaVencimento;

            this.CodigoMovimento = registroBase.CodigoMovimento;

            this.NumeroDocumentoDda = registroBase.NumeroDocumentoDda;

            this.CpfCnpjSacadoravalista = registroBase.CpfCnpjSacadoravalista;

            this.NomeSacadoravalista = registroBase.NomeSacadoravalista;

            this.LinhaArquivoSegH = registroBase.LinhaArquivoSegH;
        }

        #endregion
    }
    /// <summary>
    /// Request shape for an update. IdentificadorRegistro locates the existing row, and
    /// NovosDadosRegistro supplies the new values. Together they match the two arguments of the
    /// FinTituloImportacaoUpdateModel constructor.
    /// </summary>
    public class FinTituloImportacaoEstruturaUpdateModel
    {
        #region propriedades publicas

        /// <summary>
        /// Obtém ou define o valor da propriedade NovosDadosRegistro.
        /// </summary>
        public FinTituloImportacaoModel NovosDadosRegistro { get; set; }

        /// <summary>
        /// Obtém ou define o valor da propriedade IdentificadorRegistro.
        /// </summary>
        public FinTituloImportacaoBaseModel IdentificadorRegistro { get; set; }

        #endregion

        #region construtores

        /// <summary>
        /// Inicia uma nova instância da classe <see cref="FinTituloImportacaoEstruturaUpdateModel"/>.
        /// </summary>
        public FinTituloImportacaoEstruturaUpdateModel()
        {
        }

        #endregion
    }
}
