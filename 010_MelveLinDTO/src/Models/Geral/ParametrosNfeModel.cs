/*
 * Settings for NF-e emission. They cover the usage mode, schema and output paths, environment and
 * UF codes, certificate data, NFC-e and SAT switches, and contingency options. Each web-service
 * operation has one address, and a separate SVC-suffixed group of addresses sits alongside
 * TipoContingenciaSVC.
 */
namespace MelveLin.DTO.Models.Geral
{
    public class ParametrosNfeModel
    {
        public string NfeTipoUtilizacao { get; set; }
        public string WsIntegracaoNfe { get; set; }
        public string PathSchemaNfe { get; set; }
        /// <summary>
        /// Nullable ints and chars stay null when they are not configured, so readers must check
        /// HasValue before use.
        /// </summary>
        public int? NfeAmbiente { get; set; }
        public int? NfeCodigoUf { get; set; }
        public string NfeCertificado { get; set; }
        public string PathNfeEmitida { get; set; }
        public string PathCertificado { get; set; }
        public string PasswordCertificado { get; set; }
        public char? UsaNFCe { get; set; }
        public int? SistemaSAT { get; set; }
        public string UrlMidClient { get; set; }
        public string TipoContingenciaNFe { get; set; }
        public string VersaoNfeOrigem { get; set; }
        public char? SincroniaNfeOrigem { get; set; }
        public string DiretorioTxtContigencia { get; set; }
        public string WsRecepcaoDpec { get; set; }
        /// <summary>
        /// Each Ws* string holds the address for one service. Callers choose between this group and
        /// the SVC group themselves.
        /// </summary>
        public string WsNferecepcao { get; set; }
        public string WsNferetrecepcao { get; set; }
        public string WsNfecancelamento { get; set; }
        public string WsNfeinutilizacao { get; set; }
        public string WsNfeconsultaprotocolo { get; set; }
        public string WsNfestatusservico { get; set; }
        public string WsNfeevento { get; set; }
        public string WsNfeCartaCorrecao { get; set; }
        public string WsNfeManifestoDest { get; set; }
        public string WsNfeDistribuicaoDFe { get; set; }
        /// <summary>
        /// The SVC group has its own contingency type, version and sync flag. Unlike the main
        /// group, it has no ManifestoDest, DistribuicaoDFe or DPEC address.
        /// </summary>
        public int? TipoContingenciaSVC { get; set; }
        public string VersaoNfeSVC { get; set; }
        public char? SincroniaNfeSVC { get; set; }
        public string WsNferecepcaoSVC { get; set; }
        public string WsNferetrecepcaoSVC { get; set; }
        public string WsNfecancelamentoSVC { get; set; }
        public string WsNfeinutilizacaoSVC { get; set; }
        public string WsNfeconsultaprotocoloSVC { get; set; }
        public string WsNfestatusservicoSVC { get; set; }
        public string WsNfeeventoSVC { get; set; }
        public string WsNfeCartaCorrecaoSVC { get; set; }
    }
}
