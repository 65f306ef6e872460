using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Ecommerce
{
    /// <summary>
    /// A PEC_INTEGRACOES row: the e-commerce integration settings of a company and branch.
    /// </summary>
    public class PecIntegracoesModel : PecIntegracoesBaseModel
    {
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        [Column("REVENDA")]
        public int Revenda { get; set; }

        [Column("INTEGRACAO")]
        public string Integracao { get; set; }

        [Column("APPLICATION_ID")]
        public string ApplicationId { get; set; }

        [Column("SOURCE_APPLICATION_ID")]
        public string SourceApplicationId { get; set; }

        [Column("PATH_API")]
        public string PathApi { get; set; }

        [Column("USER_API")]
        public string UserApi { get; set; }

        [Column("PASSWORD_API")]
        public string PasswordApi { get; set; }

        [Column("VISIBILITY_TIMEOUT")]
        public int? VisibilityTimeout { get; set; }

        /// <summary>
        /// Type code of the integration; 3 is the one the parts e-commerce queries look for.
        /// </summary>
        [Column("INTEGRATION_TYPE")]
        public int? IntegrationType { get; set; }

        /// <summary>
        /// 'S' when the connector is active (see OtberListaUrlIntegracaoEcommerceAtiva).
        /// </summary>
        [Column("ACTIVE")]
        public char? Active { get; set; }

        [Column("TYPE_INTEGRATION")]
        public string TypeIntegration { get; set; }

        [Column("SKU_EMP_REV")]
        public char? SkuEmpRev { get; set; }

        [Column("SKU_ITEM_INTERNO")]
        public char? SkuItemInterno { get; set; }

        [Column("CONFIGURACOES")]
        public string Configuracoes { get; set; }

        /// <summary>
        /// Read only by ObterRegistroPecIntegracoes; inserts and updates leave it alone.
        /// </summary>
        [Column("URL_CONECTOR")]
        public string UrlConector { get; set; }
    }
}
