/*
 * Holds the settings of one Empresa and Revenda: default contact codes, single-char feature flags,
 * transaction codes and integration settings.
 */
namespace MelveLin.DTO.Models.Veiculo
{
    public class ParametroCompartilhado
    {
        public  int Empresa { get; set; }
        public  int Revenda { get; set; }
        public  int FormaContato { get; set; }
        public  int OrigemTrafego { get; set; }
        public  int SubTipoContato { get; set; }
        public  int TipoContato { get; set; }
        /// <summary>
        /// Non-nullable char flags default to the null character when unset, while the nullable
        /// ones default to null, so a check must handle both kinds.
        /// </summary>
        public  char ImprimeValorOpcionaisRel { get; set; }
        public  char? BPisCofinsVusadoDiferente { get; set; }
        public  char? AtualizaCusteioHistorico { get; set; }
        /// <summary>
        /// DtaCalculoEstoque is kept as a string rather than a DateTime, so it must be parsed
        /// before any date arithmetic.
        /// </summary>
        public  string DtaCalculoEstoque { get; set; }
        public  char ValVeiculoCR { get; set; }
        /// <summary>
        /// UbPadrao and UfPadrao are nullable decimals and are null when not configured.
        /// </summary>
        public  decimal? UbPadrao { get; set; }
        public  decimal? UfPadrao { get; set; }
        public  string OrdemClassificacao { get; set; }
        public  string ImprimeValorOpcionais { get; set; }
        public  string TransacaoAprovSaidaveic { get; set; }
        public  char UtilizaPrecoPacote { get; set; }
        public  char? ObrigaAprovSaidaveic { get; set; }
        public  char? UtilizaPrecoEdicao { get; set; }
        public  char? BloqSaidaPropostaAprovada { get; set; }
        public  char? ConsClienteSaidaDemo { get; set; }
        public  char? CongelarValoresProposta { get; set; }
        public  string TransacTipoTransacaoDevDemoaoAprovSaidaveic { get; set; }
        public  char? ConcederDescontoBonus { get; set; }
        public  char? ReservaProcessos { get; set; }
        public  string ReservaNegociacao { get; set; }
        public  char? ReservaProcessosFinanceiro { get; set; }
        /// <summary>
        /// TempoReservaEnvioFi is a nullable int whose unit is not stated here.
        /// </summary>
        public  int? TempoReservaEnvioFi { get; set; }
        public  char? UsaIntegracaoAvonale { get; set; }
        public  string URLAvonale { get; set; }
        public  string ChaveFib { get; set; }
    }
}
