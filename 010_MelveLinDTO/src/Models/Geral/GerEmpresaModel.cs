/*
 * Models the Empresa record in three layers: GerEmpresaBaseModel holds only the Empresa key,
 * GerEmpresaModel adds every other column, and GerEmpresaUpdateModel copies a GerEmpresaModel
 * while keeping the Empresa of a separate identifying record in OriginalEmpresa.
 * GerEmpresaEstruturaUpdateModel holds those same two inputs, new data and identifier, as
 * properties. Each property names its database column through ColumnAttribute, so renaming a
 * property leaves its column mapping unchanged.
 */
using MelveLin.Utils.CNPComponentes;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Threading.Channels;

namespace MelveLin.DTO.Models.Geral
{
    public class GerEmpresaBaseModel
    {

        /// <summary>
        /// Required cannot fail for a non-nullable int, so the Range of 0 to 999999 is the check
        /// that limits this value, and 0 passes both.
        /// </summary>
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        [Column("EMPRESA")]
        public int Empresa { get; set; }
    }

    public class GerEmpresaModel:GerEmpresaBaseModel
    {
        /// <summary>
        /// CodigoCnp must be non-empty, non-whitespace text of at most six characters.
        /// </summary>
        [Required]
        [MaxLength(6)]
        [Column("CODIGO_CNP")]
        public string CodigoCnp { get; set; }

        /// <summary>
        /// NumeroFiliais and Idioma both accept 0 to 99.
        /// </summary>
        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        [Column("NUMERO_FILIAIS")]
        public int NumeroFiliais { get; set; }

        [MaxLength(50)]
        [Column("CHAVE_LIBERACAO")]
        public string ChaveLiberacao { get; set; }

        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        [Column("IDIOMA")]
        public int Idioma { get; set; }

        /// <summary>
        /// The char? flags in this class carry no allowed-value check, so any single character or
        /// null is accepted.
        /// </summary>
        [Column("TIPOINT_NFE")]
        public char? TipointNfe { get; set; }

        [Column("INTEGRACAO_SAP")]
        public char? IntegracaoSap { get; set; }

        [MaxLength(150)]
        [Column("DIR_FOTO_VEI")]
        public string DirFotoVei { get; set; }

        [MaxLength(9)]
        [Column("CHAVE_LICENCA")]
        public string ChaveLicenca { get; set; }

        [Column("CANCELA_RESERVA_BANCO")]
        public char? CancelaReservaBanco { get; set; }

        [Column("ULTIMA_ATUALIZACAO_SESSAO")]
        public DateTime? UltimaAtualizacaoSessao { get; set; }

        [Column("ULTIMA_EXECUCAO_AGENDA")]
        public DateTime? UltimaExecucaoAgenda { get; set; }

        [Column("AVISAR_NOVA_VERSAO")]
        public char? AvisarNovaVersao { get; set; }

        [Column("INTERVALO_VERIFICACAO")]
        public int? IntervaloVerificacao { get; set; }

        [MaxLength(100)]
        [Column("USUARIOS_MENSAGEM")]
        public string UsuariosMensagem { get; set; }

        [MaxLength(100)]
        [Column("ENDERECO_WEB")]
        public string EnderecoWeb { get; set; }

        [Column("VERIFICA_CERTIFICADO")]
        public char? VerificaCertificado { get; set; }

        [Column("DTA_VERIF_CERTIFICADO")]
        public DateTime? DtaVerifCertificado { get; set; }

        [Column("USA_DATALAKE")]
        public char? UsaDatalake { get; set; }

        [MaxLength(300)]
        [Column("URL_API_DATALAKE")]
        public string UrlApiDatalake { get; set; }

        [MaxLength(40)]
        [Column("USR_DATALAKE")]
        public string UsrDatalake { get; set; }

        [MaxLength(40)]
        [Column("PWD_DATALAKE")]
        public string PwdDatalake { get; set; }

        [MaxLength(300)]
        [Column("DMN_DATALAKE")]
        public string DmnDatalake { get; set; }

        [MaxLength(40)]
        [Column("URL_REGISTRA")]
        public string UrlRegistra { get; set; }

        /// <summary>
        /// ResptecCnpj and ResptecFone allow 14 characters, room for the 14 digits of a CNPJ
        /// written without punctuation.
        /// </summary>
        [MaxLength(14)]
        [Column("RESPTEC_CNPJ")]
        public string ResptecCnpj { get; set; }

        [MaxLength(40)]
        [Column("RESPTEC_CONTATO")]
        public string ResptecContato { get; set; }

        [MaxLength(60)]
        [Column("RESPTEC_EMAIL")]
        public string ResptecEmail { get; set; }

        [MaxLength(14)]
        [Column("RESPTEC_FONE")]
        public string ResptecFone { get; set; }

    }
    /// <summary>
    /// Builds the update model from a full record of new values plus a record that carries the
    /// identifying key.
    /// </summary>
    public class GerEmpresaUpdateModel: GerEmpresaModel
    {

        /// <summary>
        /// Holds the Empresa of the identifying record, which can differ from the Empresa copied
        /// from the new values.
        /// </summary>
        public int OriginalEmpresa { get; set; }

        /// <summary>
        /// Copies every GerEmpresaModel property from registroBase one by one and takes only
        /// Empresa from registroOriginal; new data with Empresa 12 and an identifier with Empresa 7
        /// give Empresa 12 and OriginalEmpresa 7. A property added to GerEmpresaModel stays at its
        /// default here until a matching assignment is added. A null argument throws
        /// NullReferenceException on its first read.
        /// </summary>
        public GerEmpresaUpdateModel(GerEmpresaModel registroBase, GerEmpresaBaseModel registroOriginal) 
        {
            this.OriginalEmpresa = registroOriginal.Empresa;
            this.Empresa = registroBase.Empresa;
            this.CodigoCnp = registroBase.CodigoCnp;
            this.NumeroFiliais = registroBase.NumeroFiliais;
            this.ChaveLiberacao = registroBase.ChaveLiberacao;
            this.Idioma = registroBase.Idioma;
            this.TipointNfe = registroBase.TipointNfe;
            this.IntegracaoSap = registroBase.IntegracaoSap;
            this.DirFotoVei = registroBase.DirFotoVei;
            this.ChaveLicenca = registroBase.ChaveLicenca;
            this.CancelaReservaBanco = registroBase.CancelaReservaBanco;
            this.UltimaAtualizacaoSessao = registroBase.UltimaAtualizacaoSessao;
            this.UltimaExecucaoAgenda = registroBase.UltimaExecucaoAgenda;
            this.AvisarNovaVersao = registroBase.AvisarNovaVersao;
            this.IntervaloVerificacao = registroBase.IntervaloVerificacao;
            this.UsuariosMensagem = registroBase.UsuariosMensagem;
            this.EnderecoWeb = registroBase.EnderecoWeb;
            this.VerificaCertificado = registroBase.VerificaCertificado;
            this.DtaVerifCertificado = registroBase.DtaVerifCertificado;
            this.UsaDatalake = registroBase.UsaDatalake;
            this.UrlApiDatalake = registroBase.UrlApiDatalake;
            this.UsrDatalake = registroBase.UsrDatalake;
            this.PwdDatalake = registroBase.PwdDatalake;
            this.DmnDatalake= registroBase.DmnDatalake;
            this.UrlRegistra = registroBase.UrlRegistra;
            this.ResptecCnpj = registroBase.ResptecCnpj;
            this.ResptecContato= registroBase.ResptecContato;
            this.ResptecEmail = registroBase.ResptecEmail;
            this.ResptecFone = registroBase.ResptecFone;
        }
    }

    /// <summary>
    /// Its two properties match the two GerEmpresaUpdateModel constructor arguments by type:
    /// NovosDadosRegistro for registroBase and IdentificadorRegistro for registroOriginal.
    /// </summary>
    public class GerEmpresaEstruturaUpdateModel
    {
        public GerEmpresaModel NovosDadosRegistro { get; set; }
        public GerEmpresaBaseModel IdentificadorRegistro { get; set; }
    }
}
