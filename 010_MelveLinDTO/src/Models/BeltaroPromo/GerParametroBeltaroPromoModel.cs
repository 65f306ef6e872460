/*
 * Holds one company's integration settings, keyed by Empresa. Each property maps to a table
 * column. The settings cover the web service and motor URLs, the client credentials and scope, the
 * prefixes and field names used for parts and services, and the loyalty card choice. MaxLength
 * only rejects strings that are too long; a null string passes it.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.BeltaroPromo
{
    /// <summary>
    /// Required never fails on the non-nullable int Empresa, so only Range keeps it between 0 and
    /// 999999.
    /// </summary>
    public class GerParametroBeltaroPromoModel
    {
        /// <summary>
        /// Chave Representa EMPRESA
        /// </summary>
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        [Column("EMPRESA")]
        public int Empresa { get; set; }
        [MaxLength(50)]
        [Column("COMPANY_ID")]
        public string CompanyId { get; set; }
        [MaxLength(300)]
        [Column("URL_WEBSERVICE")]
        public string UrlWebservice { get; set; }
        [MaxLength(50)]
        [Column("CLIENT_ID")]
        public string ClientId { get; set; }
        [MaxLength(50)]
        [Column("USER_NAME")]
        public string UserName { get; set; }
        [MaxLength(50)]
        [Column("PASSWORD")]
        public string Password { get; set; }
        [MaxLength(50)]
        [Column("SCOPE")]
        public string Scope { get; set; }
        /// <summary>
        /// The flag is a nullable char rather than a bool, so a third state (null) exists alongside
        /// whatever characters callers store.
        /// </summary>
        [Column("UTILIZA_PREFIXO_EMPRESA")]
        public char? UtilizaPrefixoEmpresa { get; set; }
        [MaxLength(10)]
        [Column("PREFIXO_EMPRESA")]
        public string PrefixoEmpresa { get; set; }
        [MaxLength(10)]
        [Column("PREFIXO_PECA")]
        public string PrefixoPeca { get; set; }
        [MaxLength(25)]
        [Column("CAMPO_CODIGO_PECA")]
        public string CampoCodigoPeca { get; set; }
        [MaxLength(25)]
        [Column("CAMPO_DESCRICAO_PECA")]
        public string CampoDescricaoPeca { get; set; }
        [MaxLength(25)]
        [Column("MARCA_PECA")]
        public string MarcaPeca { get; set; }
        [MaxLength(25)]
        [Column("MARCA_PADRAO_PECA")]
        public string MarcaPadraoPeca { get; set; }
        [MaxLength(25)]
        [Column("FAMILIA_PECA")]
        public string FamiliaPeca { get; set; }
        [MaxLength(10)]
        [Column("PREFIXO_SERVICO")]
        public string PrefixoServico { get; set; }
        [MaxLength(25)]
        [Column("CAMPO_DESCRICAO_SERVICO")]
        public string CampoDescricaoServico { get; set; }
        /// <summary>
        /// Required rejects null, empty and whitespace-only strings by default, so UrlMotor must
        /// hold text whatever the other settings hold.
        /// </summary>
        [Required]
        [MaxLength(300)]
        [Column("URL_MOTOR")]
        public string UrlMotor { get; set; }
        /// <summary>
        /// TipoCartaoFidelidade is required even when CartaoFidelidade is null, since the
        /// attributes do not depend on each other.
        /// </summary>
        [Column("CARTAO_FIDELIDADE")]
        public char? CartaoFidelidade { get; set; }
        [Required]
        [MaxLength(50)]
        [Column("TIPO_CARTAO_FIDELIDADE")]
        public string TipoCartaoFidelidade { get; set; }
    }
}
