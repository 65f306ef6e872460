/*
 * A settings record keyed by Empresa and Revenda and grouped by prefix. The AbeOs*, RecCar*,
 * DevCar* and EntEst* groups each hold their own transaction type, NF series, model code,
 * transport, payment condition and tax code settings. Beside them sit UrlServico, the *Alvodor
 * identifiers and the UsuarioAlvodor and SenhaAlvodor strings. JunParametroUpdateModel copies
 * every property one by one.
 */
namespace MelveLin.DTO.Models.Recapagem
{
    public class JunParametroModel : JunParametroBaseModel
    {
        public string UrlServico { get; set; }
        public int AbeOsIdMovimentoAlvodor { get; set; }
        public int RecCarIdMovimentoAlvodor { get; set; }
        public string PedidoDetalhado { get; set; }
        public string CodigoEmpresaAlvodor { get; set; }
        public int DevCarIdMovimentoAlvodor { get; set; }
        /// <summary>
        /// Nullable ints such as this one can be unset, while non-nullable ints such as
        /// AbeOsIdMovimentoAlvodor read 0 when no value was given.
        /// </summary>
        public int? AbeOsServicoPadrao { get; set; }
        public string EntEstTipoTransacao { get; set; }
        public string EntEstSerieNf { get; set; }
        public string AbeOsChassiPadrao { get; set; }
        public string AbeOsTipoServicoServicos { get; set; }
        public string AbeOsTipoServicoPecas { get; set; }
        public int IdMarcaItensAlvodor { get; set; }
        public string RecCarTipoTransacao { get; set; }
        public string DevCarTipoTransacao { get; set; }
        public string RecCarSerieNf { get; set; }
        public int? RecCarViaTransporte { get; set; }
        public string RecCarCodModeloNf { get; set; }
        public int? RecCarCondicaoPagamento { get; set; }
        public int? RecCarCodigoTributacao { get; set; }
        public string DevCarSerieNf { get; set; }
        public int? DevCarViaTransporte { get; set; }
        public string DevCarCodModeloNf { get; set; }
        public int? DevCarCondicaoPagamento { get; set; }
        public int? DevCarCodigoTributacao { get; set; }
        /// <summary>
        /// This is a non-nullable DateTime, so an unset value reads as DateTime.MinValue rather
        /// than null.
        /// </summary>
        public DateTime DtaUltimaNfEnviada { get; set; }
        public int? EntEstViaTransporte { get; set; }
        public string EntEstCodModeloNf { get; set; }
        public int? EntEstCodigoTributacao { get; set; }
        public int? EntEstCondicaoPagamento { get; set; }
        public int? AbeOsDepartamento { get; set; }
        public string AbeOsCategoriaOs { get; set; }
        /// <summary>
        /// This is a string, unlike the RecCar, DevCar and EntEst payment conditions, which are
        /// nullable ints.
        /// </summary>
        public string AbeOsCondicaoPagamento { get; set; }
        public string AbeOsTipoTransacaoPecas { get; set; }
        public string AbeOsTipoTransacaoServicos { get; set; }
        public int Empresa { get; set; }
        /// <summary>
        /// EstoqueInicialEnviado and IntervaloHorasLc are text, not bool or number, so readers must
        /// parse them.
        /// </summary>
        public string EstoqueInicialEnviado { get; set; }
        public string IntervaloHorasLc { get; set; }
        public int Revenda { get; set; }
        public string SenhaAlvodor { get; set; }
        public string UsuarioAlvodor { get; set; }
    }
}
