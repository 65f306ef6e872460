/*
 * Plain data-transfer classes for reseller (revenda) and company (empresa) settings, lookups and
 * requests. The only behaviour is in `DadosIdentificacaoRevendaParaOrcamento`, which derives two
 * flags from its stored fields, and `FiliaisPaginadoResultado`, which composes a branch key.
 * Several request and result types are layered by inheritance: `SelRegistroRevendaMarcaModel`
 * extends `SelRegistroRevendaSimplificadoModel`, which extends `BuscaSelRegistro`, and two models
 * extend `CodEmpresaRevendaModel`. `DataAnnotations` attributes constrain lengths and ranges on
 * incoming values, and `Column` and `SQLPaginacaoFiltro` attributes carry explicit column names
 * alongside the properties.
 */
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Model;
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Geral
{

    /// <summary>
    /// Nullable and non-nullable members are mixed: `IcmsInterestadual`, `PctPis`, `PctCofins` and
    /// `UsaPayhub` fall back to 0 or '\0' when not filled, while the nullable ones stay null.
    /// Percentages are `double` but `ValorMinimoReterIrrf` and `PctISSQN` are `decimal`, so
    /// arithmetic across them needs an explicit cast.
    /// </summary>
    public class GerRevendaAuxiliarModel
    {
        public int IcmsInterestadual { get; set; }
        public char? DevolveComAdjudicacao { get; set; }
        public int? Cliente { get; set; }
        public double? PctPisST { get; set; }
        public double? PctCofinsST { get; set; }
        public double? PctCsll { get; set; }
        public string UF { get; set; }
        public decimal? ValorMinimoReterIrrf { get; set; }
        public char? UtilizaSuframaNordeste { get; set; }
        public char? ExigeReferCstPisCofins { get; set; }
        public char? BloqueiaClienteOutros { get; set; }
        public char? TributaPCCValorVenda { get; set; }
        public char? PCCEmNomeCliente { get; set; }
        public char? UsarQuatroDecimaisPecas { get; set; }
        public double PctPis { get; set; }
        public double PctCofins { get; set; }
        public char? UsarPerAcrescimoPartilha { get; set; }
        public char? ComoCalcularICMSComoDesconto { get; set; }
        public char? ReterPisCofinsSTMonoOP { get; set; }
        public char? IcmsDesoneradoNotaFormula { get; set; }
        public char? BasePccTProdIcmsST { get; set; }
        public int? CondicaoAdiantamentoPayhub { get; set; }
        public int? OrigemAdiantamentoPayhub { get; set; }
        public int? BancoAdiantamentoPayhub { get; set; }
        public char UsaPayhub { get; set; }
        public char? NaoDescontarIcmsDesonerado { get; set; }
        public decimal? PctISSQN { get; set; }
        /// <summary>
        /// Unlike the single-character flags around it, this setting is held as a string.
        /// </summary>
        public string ArredondaISSQN { get; set; }
    }

    public class SelRegistroFiltroEmpresaAusente
    {
        public int? Empresa { get; set; }
        public string Selecionados { get; set; }
    }

    /// <summary>
    /// Identification data for a reseller, with length and range rules for validation. The two
    /// computed properties turn raw 'S' flags into booleans.
    /// </summary>
    public class DadosIdentificacaoRevendaParaOrcamento
    {
        [Required]
        [MaxLength(50)]
        public string NomeRevenda { get; set; }
        [Required]
        [MaxLength(50)]
        public string NomeEmpresa { get; set; }
        [Required]
        [MaxLength(50)]
        public string RazaoSocial { get; set; }
        public string NomeFantasia { get; set; }
        /// <summary>
        /// Fourteen characters fit the unformatted CNPJ digits only; a punctuated value such as
        /// 00.000.000/0000-00 has 18 characters and fails this length check.
        /// </summary>
        [Required]
        [MaxLength(14)]
        public string Cnpj { get; set; }
        [Required]
        [MaxLength(50)]
        public string Endereco { get; set; }
        [Required]
        public int Numero { get; set; }
        [Required]
        [MaxLength(30)]
        public string Cidade { get; set; }
        /// <summary>
        /// The two-character limit matches the exact "SC" comparison used by `AplicacaoUsaDAV`.
        /// </summary>
        [Required]
        [MaxLength(2)]
        public string Uf { get; set; }
        /// <summary>
        /// The range admits 0 through 99999999, i.e. at most eight digits; a negative value or
        /// 100000000 is rejected with the message shown.
        /// </summary>
        [Required]
        [Range(0, 99999999, ErrorMessage = "Campo pode ter no máximo de 8 digitos")]
        [Column("CEP")]
        public int Cep { get; set; }
        [MaxLength(20)]
        public string InscricaoEstadual { get; set; }
        [MaxLength(20)]
        [Column("INSC_MUNICIPAL")]
        public string InscricaoMunicipal { get; set; }
        [Required]
        [MaxLength(20)]
        public string Complemento { get; set; }
        public long? Telefone { get; set; }
        [Column("CEP_ENTREGA")]
        public int? CepEntrega { get; set; }
        [Required]
        [MaxLength(30)]
        [Column("BAIRRO")]
        public string Bairro { get; set; }
        public int? DddTelefone { get; set; }
        [MaxLength(50)]
        public string Email { get; set; }
        [Column("DDD_FAX")]
        public int? DddFax { get; set; }
        [Column("FAX")]
        public long? Fax { get; set; }

        /// <summary>
        /// These flags are plain `char`, so an unset value is '\0' and compares unequal to 'S'.
        /// That makes both computed properties below false until the flags are filled.
        /// </summary>
        public char UsaPafEcf { get; set; }
        public char UsaNfce { get; set; }
        public int SistemaSat { get; set; }
        public char Homologacao { get; set; }
        /// <summary>
        /// True only when both `Homologacao` and `UsaPafEcf` are exactly uppercase 'S'; for
        /// example, 'S' with 's' gives false. The value is recomputed on every read.
        /// </summary>
        public bool AplicacaoUsaPafEcf => Homologacao == 'S' && UsaPafEcf == 'S';
        /// <summary>
        /// Requires all three conditions at once: `Uf` equal to "SC" by ordinal, case-sensitive
        /// comparison, `UsaNfce` 'S' and `SistemaSat` 0. For example, "sc" or `SistemaSat` 1 gives
        /// false, and a null `Uf` gives false without throwing because string `==` handles null.
        /// </summary>
        public bool AplicacaoUsaDAV => Uf == "SC" && UsaNfce == 'S' && SistemaSat == 0;
        /// <summary>
        /// Raw image bytes; nothing here guarantees a value, so it may be null.
        /// </summary>
        public byte[] LogoMarca { get; set; }
    }

    public class InfoQRBeltaro
    {
        public int Banco { get; set; }
        public int OrigemCartao { get; set; }
        public int OrigemAdiantamento { get; set; }
        public string Historico { get; set; }
        public int CondicaoAdiantamento { get; set; }
    }

    public class ParceriasParametrosModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Usuario { get; set; }
        public int Departamento { get; set; }
        public int OrigemTrafego { get; set; }
        public int TipoContato { get; set; }
        public int SubTipoContato { get; set; }
        public int FormaContato { get; set; }
        public int Motivo { get; set; }
    }

    public class ParametrosAjusteInventarioModel
    {
        public int? TempoNota { get; set; }
        public double? MargemLucro { get; set; }
        public string EstPecasST { get; set; }
        public double? PctPis { get; set; }
        public double? PctCofins { get; set; }
        public string ImprimeNFAjusteInv { get; set; }
        public string ImprimeNFAjusteSaida { get; set; }
        public string UsaNfe { get; set; }
        public string UF { get; set; }
    }
    public class SelRegistroRevendaFAARequest
    {
        [Required]
        public int Empresa { get; set; }

        [Required]
        public int Usuario { get; set; }

        public string Selecionados { get; set; }
    }

    /// <summary>
    /// Adds a company and reseller pair to the search fields inherited from `BuscaSelRegistro`.
    /// </summary>
    public class SelRegistroRevendaSimplificadoModel : BuscaSelRegistro
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
    }

    /// <summary>
    /// Extends the simplified search with a brand filter, a multiple-choice switch and an optional
    /// index; through its base it also inherits the `BuscaSelRegistro` members.
    /// </summary>
    public class SelRegistroRevendaMarcaModel : SelRegistroRevendaSimplificadoModel
    {
        public bool MultiplaEscolha { get; set; }

        public string Marca { get; set; }
        public int? Indice { get; set; }
    }

    public class SelRegistroEmpresaRevendaModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Usuario { get; set; }
        public string Selecionados { get; set; }
    }

    public class SelRegistroCentralAgendamentoRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Usuario { get; set; }
        public string Selecionados { get; set; }
        /// <summary>
        /// Defaults to true, so an instance whose value is never assigned filters by company unless
        /// the caller explicitly sets false.
        /// </summary>
        public bool FiltrarEmpresa { get; set; } = true;
    }

    public class SelRegistroRevendaSimplificadoRequest
    {
        public string Selecionados { get; set; }
    }

    public class CodEmpresaRevendaModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string Marca { get; set; }
    }

    /// <summary>
    /// Carries the same company, reseller and brand keys as its base plus the tax id and legal
    /// name.
    /// </summary>
    public class CodEmpresaRevendaCnpjModel:CodEmpresaRevendaModel
    {
        public string Cnpj { get; set; }
        public string RazaoSocial { get; set; }
    }

    public class DadosCertificado
    {
        public string PathCertificado { get; set; }
        public string PasswordCertificado { get; set; }
        public string NfeCertificado { get; set; }
        public string WsIntegracaoNfe { get; set; }
        public string TipoUtilizacaoNfe { get; set; }
    }
    /// <summary>
    /// Property names keep their lowercase prefixes as declared; `IdClienteEquals` is nullable
    /// while `id` is not, so a missing `id` reads as 0.
    /// </summary>
    public class DropdownEquals
    {
        public int id { get; set; }
        public string dsNomeFantasia { get; set; }
        public string dsRazaoSocial { get; set; }
        public string nrCpfCnpj { get; set; }
        public int nrTipo { get; set; }
        public int? IdClienteEquals { get; set; }
    }
    public class DadosVencimentoCertificado
    {
        public string Cnpj { get; set; }
        public string CodigoCnp { get; set; }
        public string NomeFantasia { get; set; }
        public string RazaoSocial { get; set; }
        public string Uf { get; set; }
        /// <summary>
        /// Kept as text rather than `DateTime`, so ordering or comparing these values works on
        /// characters, not on calendar order.
        /// </summary>
        public string DataVencimento { get; set; }
    }

    /// <summary>
    /// Adds a brand-type string to the inherited company, reseller and brand keys.
    /// </summary>
    public class GerRevendaDadosMarcaModel : CodEmpresaRevendaModel
    {
        public  string TipoMarca { get; set; }
    }

    public class GerRevendaImprimeNFSErvicoForm
    {
        public char? ImprimeNFSErvicosOutroForm { get; set; }
        public char? PerguntaSeparaPecServ { get; set; }
        public char? ImpNfPecServFormSeparado { get; set; }
        public int? ModeloNFSPrestServ { get; set; }
    }

    public class GerRevendaEmailModel
    {
        public string UsuarioEmail { get; set; }
        public string SenhaEmail { get; set; }
        public string HostEmail { get; set; }
        public int? PortEmail { get; set; }
        public char? UtilizaSslEmail { get; set; }
        public char? UtilizaOffice365 { get; set; }
        public int? Readtimeout { get; set; }
        public string NomeFantasia { get; set; }
        public string EmailAgenda { get; set; }
    }

    public class FiliaisPaginadoDadosAdicionais
    {
        [Required]
        public int Empresa { get; set; }
        [Required]
        public int Usuario { get; set; }
    }

    /// <summary>
    /// Every filter is nullable, so an absent criterion is distinguishable from 0 or an empty
    /// string. Each attribute names the column the filter value belongs to.
    /// </summary>
    public class FiliaisPaginadoFiltro
    {
        [SQLPaginacaoFiltro("EMPRESA")]
        public int? Empresa { get; set; }
        [SQLPaginacaoFiltro("REVENDA")]
        public int? Revenda { get; set; }
        [SQLPaginacaoFiltro("NOME_FANTASIA")]
        public string NomeFantasia { get; set; }
    }

    public class FiliaisPaginadoResultado
    {
        /// <summary>
        /// Read-only and rebuilt on every read from the two numbers below, so it always reflects
        /// their current values; for example, `Empresa` 3 and `Revenda` 12 give "3.12".
        /// </summary>
        public string Filial { get => $"{Empresa}.{Revenda}"; }
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string NomeFantasia { get; set; }
    }

    public class MeiosDePagamentosIntegracoesModel
    {
        public bool UsaConnect { get; set; }
        public bool UsaQRBeltaro { get; set; }

    }

    public class CondicoesPagamentoConnectModel
    {
        public int Credito { get; set; }
        public int Debito { get; set; }
        public int Adiantamento { get; set; }
        public int AdiantamentoPix { get; set; }
        public int Pix { get; set; }
    }

    public class SelRegistroEmpresaRevendaUsuarioRequest
    {
        [Required]
        public int Usuario { get; set; }
        public string Selecionados { get; set; }
    }

    public class AcessoInfoCarModel
    {
        [MaxLength(100)]
        public string InfocarUsuario { get; set; }
        [MaxLength(100)]
        public string InfocarSenha { get; set; }
        public char? InfocarSolPdfAva { get; set; }
        public char? InfocarSolPdfSeg { get; set; }
    }

    /// <summary>
    /// Same shape as `SelRegistroRevendaSimplificadoModel`: a company and reseller pair added to
    /// the inherited `BuscaSelRegistro` fields.
    /// </summary>
    public class SelRegistroGerRevendaModel : BuscaSelRegistro
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
    }

    public class SelRegistroRevendaUtilizadoRequestModel
    {
        [Required]
        public int Empresa { get; set; }
        public string Selecionados { get; set; }
    }

    public class BuscaInformacoesFormularioNotas
    {
        public int ModeloNfveiculos { get; set; }
        public int ModeloNfpecas { get; set; }
        public int ModeloNfoficina { get; set; }
        /// <summary>
        /// The entry-note model is optional here, while the other three models are required
        /// integers that default to 0.
        /// </summary>
        public int? ModeloNfentrada { get; set; }
    }

    /// <summary>
    /// `FormularioEhNFe` separates electronic forms from others, and the two series strings are
    /// paired for normal and contingency issuing.
    /// </summary>
    public class BuscaFormularioNotasResult
    {
        public int FormularioNota { get; set; }
        public bool FormularioEhNFe { get; set; }
        public string SerieNFe { get; set; }
        public string SerieNFeContingencia { get; set; }
        public string Mensagem { get; set; }
    }

    public class RetornaParametrosNotaModel
    {
        public int? TributaFrete { get; set; }
        public int? TributaSeguro { get; set; }
        public int? TributaEncargos { get; set; }
        public double? PctMvaIcmsstFpf { get; set; }
        public double? PctAliqicmsIcmsretPf { get; set; }
        public double? MargemLucro { get; set; }
        public char? ObrigarFonteFornecNfentrada { get; set; }
        public char? ValidaChaveNfeEntrada { get; set; }
    }

    public class ComboBoxRazaoSocialModel
    {
        public int Revenda { get; set; }
        public string RazaoSocial { get; set; }
        public int Cliente { get; set; }
    }

    public class ParamsHumanus
    {
        public string UrlModulo { get; set; }
        public string AliasName { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
    }

    /// <summary>
    /// The used-goods percentages are optional, while the standard PIS and COFINS percentages, the
    /// IPI-base flag, the brand code and the presumed-profit flag are marked required.
    /// </summary>
    public class ConsultaParametrosPisCofinsModel
    {
        public double? PctPisUsados { get; set; }
        public double? PctCofinsUsados { get; set; }
        [Required]
        public double PctPis { get; set; }
        [Required]
        public double PctCofins { get; set; }
        [Required]
        public char IpiBasePis { get; set; }
        public char? SomaFretepfIcmret { get; set; }
        public char? EstpecasSt { get; set; }
        [Required]
        [MaxLength(4)]
        public string Marca { get; set; }
        [Required]
        public char LucroPresumido { get; set; }
    }

    public class ParametrosSMSModel
    {
        public string Usuario { get; set; }
        public string Senha { get; set; }
        public string Token { get; set; }
    }
}
