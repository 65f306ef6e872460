/*
 * Gathers the parameters of a titles report into one request object, adding its own properties to
 * those inherited from RelatorioBeltaroAutoIntegradorRequestModel. Apart from TipoData,
 * OpcaoImprimir and ValoresAdicionaisOrigem, which are int, every property is a string, so dates,
 * flags and lists all travel as text. No validation attributes or defaults are declared: strings
 * start null and ints start at zero until a caller or deserializer fills them.
 */
using MelveLin.DTO.Models.Geral;

namespace MelveLin.DTO.Requests.BeltaroAutoIntegrador
{
    public class ImprimirRelTitulosServicoParametrosModel : RelatorioBeltaroAutoIntegradorRequestModel
    {
        public string DataProcessamento { get; set; }
        public string LoginUsuario { get; set; }
        public string Situacao { get; set; }
        public string TipoTitulo { get; set; }

        /// <summary>
        /// Period bounds are kept as plain strings, so nothing here checks their format or that the
        /// start comes before the end.
        /// </summary>
        public string DataEmissaoInicio { get; set; }
        public string DataEmissaoFim { get; set; }

        /// <summary>
        /// An int, so an omitted value arrives as zero rather than null.
        /// </summary>
        public int TipoData { get; set; }

        public string DataVencimentoInicio { get; set; }
        public string DataVencimentoFim { get; set; }

        public string DataPagamentoIni { get; set; }
        public string DataPagamentoFim { get; set; }
        public string ConsValorPagoPeriodo { get; set; }
        public string TipoCobranca { get; set; }
        public string Banco { get; set; }
        public string StatusBanco { get; set; }
        public string Origem { get; set; }
        public string Departamento { get; set; }
        public string DataDevolucaoClienteIni { get; set; }
        public string DataDevolucaoClienteFim { get; set; }
        public string ConsValorDevolvidoClientePeriodo { get; set; }
        public string DataDevolucaoBancoIni { get; set; }
        public string DataDevolucaoBancoFim { get; set; }
        public string ConsValorDevolvidoBancoPeriodo { get; set; }
        public string MotivoDevolucaoCheque { get; set; }
        /// <summary>
        /// Multi-value selections such as this one, ListaRevenda, ListaOrdenacao and Clientes are
        /// single strings; how items are separated is left to the code that builds and reads them.
        /// </summary>
        public string ListaUsuario { get; set; }
        public string ControleBancario { get; set; }
        public string DataOperacaoIni { get; set; }
        public string DataOperacaoFim { get; set; }
        public string ContaContabil { get; set; }
        public string RevendaOrigem { get; set; }
        public string CategoriaCliente { get; set; }
        public string Clientes { get; set; }
        public string ListaRevenda { get; set; }
        public string ListaOrdenacao { get; set; }
        public string ListaQuebraTotalizacaoResumo { get; set; }
        /// <summary>
        /// The yes-or-no style options from here on are strings too, with no pattern restricting
        /// their values.
        /// </summary>
        public string ListarPrevisao { get; set; }
        public string ImprimirDadosCliente { get; set; }
        public string ListarApenasTitulosAutorizados { get; set; }
        public string OrdenarPrimeiroPorRevenda { get; set; }
        public string ListarParametrosGeracao { get; set; }
        public string ImprimirCampoNossoNumero { get; set; }
        public string ImrimirNotasOrigem { get; set; }
        public string ImprimirHistoricoTitulo { get; set; }
        public string ListarInformacoesTitulo { get; set; }
        public string ImprimirCampoNSU { get; set; }
        public string ImprimirLinhaEmBranco { get; set; }
        public string ImprimirAutorizacaoCredital { get; set; }
        public string ImprimirAlteracoesTitulo { get; set; }
        public string ImprimirCondicaoPagamento { get; set; }
        public string ImprimirSaldoCaixas { get; set; }
        public string ImprimirMesmaPaginaResumoTitulos { get; set; }
        public string Caixas1 { get; set; }
        public string Caixas2 { get; set; }
        public string DataSaldoCaixa1 { get; set; }
        public string DataSaldoCaixa2 { get; set; }
        /// <summary>
        /// Like TipoData, OpcaoImprimir and ValoresAdicionaisOrigem default to zero when not
        /// supplied.
        /// </summary>
        public int OpcaoImprimir { get; set; }
        public string ImprimirValoresAdicionais { get; set; }
        public int ValoresAdicionaisOrigem { get; set; }
        public string ContirbuicaoNoPgtoTitulo { get; set; }
        public string HoldBackNoPgtoTitulo { get; set; }
        public string FlowPlanNoPgtoTitulo { get; set; }
        public string BonusNoPgtoTitulo { get; set; }
    }
}
