/*
 * Groups a service order's general data into one object: a header plus one object per tab, each a
 * property bag with no logic. The root only holds references, and all stay null until assigned, so
 * a consumer must create or null-check each section before using it. Nullable members tell "not
 * filled" apart from zero or false. The plain ints and bools always read 0 or false by default.
 */
using System;

namespace MelveLin.DTO.Models.Oficina
{
    /// <summary>
    /// Each property is one section, and this class creates none of them, so new
    /// MntOrdemServicoDadosGerais() starts with ten null sections.
    /// </summary>
    public class MntOrdemServicoDadosGerais
    {
        public MntOrdemServicoDadosGeraisCabecalho Cabecalho { get; set; }
        public MntOrdemServicoDadosGeraisAbaDatas AbaDatas { get; set; }
        public MntOrdemServicoDadosGeraisAbaParametros AbaParametros { get; set; }
        public MntOrdemServicoDadosGeraisAbaObservacoes AbaObservacoes { get; set; }
        public MntOrdemServicoDadosGeraisAbaFranquia AbaFranquia { get; set; }
        public MntOrdemServicoDadosGeraisAbaAtendimentoExterno AbaAtendimentoExterno { get; set; }
        public MntOrdemServicoDadosGeraisAbaCodigoSiebel AbaCodigoSiebelTicket { get; set; }
        public MntOrdemServicoDadosGeraisAbaDadosContratoScania AbaDadosContratoScania { get; set; }
        public MntOrdemServicoDadosGeraisAbaDadosMotoristaScania AbaDadosMotoristaScania { get; set; }
        public MntOrdemServicoDadosGeraisAbaDadosDetalhamentoOS AbaDadosDetalhamentoOSScania { get; set; }
    }
    /// <summary>
    /// Nullable ints such as NumeroOS stay null until set, while BoxScania and DepScania read as 0
    /// when never assigned.
    /// </summary>
    public class MntOrdemServicoDadosGeraisCabecalho
    {
        public int? NumeroOS { get; set; }
        public int? SituacaoOS { get; set; }
        public string SituacaoLancamento { get; set; }
        public int? NivelCombustivel { get; set; }
        public int? NumeroPrisma { get; set; }
        public string CorPrisma { get; set; }
        public int? NumeroVirada { get; set; }
        public long? Km { get; set; }
        public int? Categoria { get; set; }
        public string DescricaoCategoria { get; set; }
        public string ContatoLivreDeDebito { get; set; }
        public int BoxScania { get; set; }
        public int DepScania { get; set; }
        public bool Agrega { get; set; }
        public bool Desagrega { get; set; }
        public int? DepartamentoDebito { get; set; }
    }
    /// <summary>
    /// Every date is nullable, so an unset date stays null instead of DateTime.MinValue; the
    /// caption is a plain display string.
    /// </summary>
    public class MntOrdemServicoDadosGeraisAbaDatas
    {
        public string CaptionOSPendenteDeDevolucao { get; set; }
        public DateTime? DataEmissao { get; set; }
        public DateTime? DataEncerramento { get; set; }
        public DateTime? DataHoraPrometida { get; set; }
        public DateTime? DataConclusao { get; set; }
        public DateTime? DataPrevistaInicio { get; set; }
        public DateTime? DataEfetivaInicio { get; set; }
    }
    /// <summary>
    /// Flag encodings are mixed: some yes/no values are strings, TesteRodagem and LavaCarro are
    /// chars, and others are nullable bools, so each must be read with its own type.
    /// </summary>
    public class MntOrdemServicoDadosGeraisAbaParametros
    {
        public decimal? ValorPrevistoOS { get; set; }
        public decimal? ValorVeiculo { get; set; }
        public string SolicitacaoGarantia { get; set; }
        public long? ContatoElsaPro { get; set; }
        public int? NumRevYamaha { get; set; }
        public string NumeroDISS { get; set; }
        public string IndicadorBreakDown { get; set; }
        public string VeiculoEntregue { get; set; }
        public DateTime? DataEntregaVeiculo { get; set; }
        public string TipoManutencao { get; set; }
        public string Cortesia { get; set; }
        public string GarantiaBalcao { get; set; }
        public string ContratoManutencao { get; set; }
        public string OsReceita { get; set; }
        public string CupomRevisaoLorneren { get; set; }
        public string OSServicoExpresso { get; set; }
        public string AguardaAutorizacaoMontadora { get; set; }
        public string AguardaAutorizacaoCliente { get; set; }
        public string Retrabalho { get; set; }
        public int? OSOrigem { get; set; }
        public int? ServicoOrigem { get; set; }
        public string ContratoMVP { get; set; }
        public int? MotivoRetrabalho { get; set; }
        public char? TesteRodagem { get; set; }
        public char? LavaCarro { get; set; }
        public string MotivoServico { get; set; }
        public bool? OficinaDedicada { get; set; }
        public bool? AgendamentoInspecao { get; set; }
        public bool? VeiculoRebocado { get; set; }
        /// <summary>
        /// These three describe the delivered-vehicle checkbox: whether it is visible, its label
        /// text, and whether it can be edited. They default to false, null and false.
        /// </summary>
        public bool CheckVeiculoEntregueVisivel { get; set; }
        public string CheckVeiculoEntregueLabel { get; set; }
        public bool CheckVeiculoEntregueEditavel { get; set; }
    }
    public class MntOrdemServicoDadosGeraisAbaObservacoes
    {
        public string ObservacaoGeral { get; set; }
        public int? ObservacaoPadrao { get; set; }
    }
    public class MntOrdemServicoDadosGeraisAbaFranquia
    {
        public decimal? ValorFranquia { get; set; }
        public decimal? DescontoFranquia { get; set; }
        /// <summary>
        /// SituacaoFranquia is a plain int, so an unfilled franchise section reads status 0 rather
        /// than null.
        /// </summary>
        public int SituacaoFranquia { get; set; }
        public DateTime? DataFimFranquia { get; set; }
    }
    public class MntOrdemServicoDadosGeraisAbaAtendimentoExterno
    {
        /// <summary>
        /// AbaVisivel defaults to false, so the tab counts as hidden unless a producer sets it; the
        /// address fields that follow are all optional.
        /// </summary>
        public bool AbaVisivel { get; set; }
        public string Contato { get; set; }
        public int? Mecanico { get; set; }
        public DateTime? DataVisita { get; set; }
        public int? CodigoMunicipio { get; set; }
        public string Localizacao { get; set; }
        public string Logradouro { get; set; }
        public string Bairro { get; set; }
        public string Cidade { get; set; }
        public string UF { get; set; }
        public long? Cep { get; set; }
        public string Complemento { get; set; }
        public long? Numero { get; set; }
        public string Via { get; set; }
    }
    public class MntOrdemServicoDadosGeraisAbaCodigoSiebel
    {
        /// <summary>
        /// This uses the same visibility-flag pattern as the external-service tab, with two
        /// free-text codes.
        /// </summary>
        public bool AbaVisivel { get; set; }
        public string CodigoSiebel { get; set; }
        public string NroTicket { get; set; }
    }
}
