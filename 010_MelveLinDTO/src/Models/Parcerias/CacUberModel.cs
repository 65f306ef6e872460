using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Parcerias
{
    /// <summary>
    /// Informações base para operação dos endpoints de configuração da integração Uber Delivery
    /// </summary>
    public class CacUberBaseModel
    {
        /// <summary>
        /// Código da empresa de operação da Revenda no sistema DealerNet.
        /// </summary>
        [Required]
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        /// <summary>
        /// Código da Revenda para qual as informações serão cadastradas no sistema DealerNet.
        /// </summary>
        [Required]
        [Column("REVENDA")]
        public int Revenda { get; set; }
    }

    /// <summary>
    /// Estrutura base que representa as informações de uma loja Uber Delivery e seus relacionamentos no sistema DealerNet.
    /// </summary>
    public class CacUberModel : CacUberBaseModel
    {
        /// <summary>
        /// Store settings for the delivery integration; MaxLength and Range are checked only when
        /// validation runs.
        /// </summary>
        [MaxLength(80)]
        [Column("GERENTE")]
        public string? Gerente { get; set; }

        [MaxLength(80)]
        [Column("EMAIL")]
        public string? Email { get; set; }

        [MaxLength(20)]
        [Column("CELULAR")]
        public string? Celular { get; set; }

        [Column("LATITUDE")]
        public decimal? Latitude { get; set; }

        [Column("LONGITUDE")]
        public decimal? Longitude { get; set; }

        [MaxLength(100)]
        [Column("ORG_UUID")]
        public string? OrgUuid { get; set; }

        /// <summary>
        /// The installation key is not copied by CacUberUpdateModel, so an update built that way
        /// leaves it null.
        /// </summary>
        [MaxLength(256)]
        [Column("CHAVE_INSTALACAO")]
        public string? ChaveInstalacao { get; set; }

        [Column("CONFIGURACAO")]
        public string? Configuracao { get; set; }

        /// <summary>
        /// Accepts 0 to 99999 when set; null skips the check.
        /// </summary>
        [Range(0, 99999)]
        [Column("CENTRO_CUSTO")]
        public int? CentroCusto { get; set; }
    }
    /// <summary>
    /// Estrutura que representa as informações de cadastro para a configuração da integração Uber Delivery.
    /// </summary>
    public class CacUberCriaModel : CacUberModel
    {
        /// <summary>
        /// Código do Usuário do sistema que é responsável pela criação das informações de configuração da integração.
        /// </summary>
        public int Usuario { get; set; }
    }

    /// <summary>
    /// Estrutura que representa as informações de configuração do ambiente Uber Delivery no sistema.
    /// </summary>
    public class CacUberTestaLicencaModel
    {
        /// <summary>
        /// Informações de configuração registradas no sistema.
        /// </summary>
        public CacUberModel? CadastroUber { get; set; }

        /// <summary>
        /// Informação referente à licença de uso do parceiro Uber Delivery no cliente.
        /// </summary>
        public bool LicencaUber { get; set; }

        /// <summary>
        /// Informação referente à permissão de utilização dos verbos POST, PUT e PATCH no sistema.
        /// </summary>
        public bool AmbienteConfiguravel { get; set; }

        /// <summary>
        /// Informações referente ao tipo de ambiente de utilização da integração da Uber Delivery, podendo ser o uso em ambiente de teste sandbox (True) ou ambiente de produção (False).
        /// </summary>
        public bool? AmbienteSandbox { get; set; }

        /// <summary>
        /// Informação sobre a necessidade de configuração dos dados do parceiro Uber Delivery.
        /// </summary>
        public bool ConfiguracaoConcluida { get; set; }

        /// <summary>
        /// Descrição com as pendências encontradas no processo de configuração da integração da Uber Delivery.
        /// </summary>
        public string? MensagemPendenciaConfiguracao { get; set; }
    }

    /// <summary>
    /// Informações de configuração da integração Uber Delivery que serão alteradas na estrutura de dados do sistema.
    /// </summary>
    public class CacUberUpdateModel : CacUberModel
    {
        /// <summary>
        /// Código da Empresa atual no sistema para o cadastro de informações da integração, para ser atualizado para a Empresa nova.
        /// </summary>
        public int OriginalEmpresa { get; set; }

        /// <summary>
        /// Código da Revenda atual no sistema para o cadastro de informações da integração, para ser atualizado para a Revenda nova.
        /// </summary>
        public int OriginalRevenda { get; set; }

        /// <summary>
        /// Inicializa uma nova instância do objeto CacUberUpdateModel.
        /// </summary>
        /// <param name="registroBase">Novas informações de configuração.</param>
        /// <param name="registroOriginal">Informações de configuração originais do sistema.</param>
        public CacUberUpdateModel(CacUberModel registroBase, CacUberBaseModel registroOriginal)
        {
            // The Original fields locate the existing record, while the new Empresa and Revenda
            // may move it to another store.
            OriginalEmpresa = registroOriginal.Empresa;
            Empresa = registroBase.Empresa;
            OriginalRevenda = registroOriginal.Revenda;
            Revenda = registroBase.Revenda;
            Gerente = registroBase.Gerente;
            Email = registroBase.Email;
            Celular = registroBase.Celular;
            Latitude = registroBase.Latitude;
            Longitude = registroBase.Longitude;
            OrgUuid = registroBase.OrgUuid;
            // ChaveInstalacao is not copied here, so the new instance leaves it null.
            Configuracao = registroBase.Configuracao;
            CentroCusto = registroBase.CentroCusto;
        }
    }

    /// <summary>
    /// Estrutura que representa as informações de configuração do sistema que serão substituidas.
    /// </summary>
    public class CacUberEstruturaUpdateModel
    {
        /// <summary>
        /// Novos dados que serão utilizados para o processo de atualização da configuração da integração no sistema.
        /// </summary>
        public CacUberModel? NovosDadosRegistro { get; set; }

        /// <summary>
        /// Dados originais da configuração utilizados para localizar qual informação será atualizada no sistema.
        /// </summary>
        public CacUberBaseModel? IdentificadorRegistro { get; set; }
    }
}
