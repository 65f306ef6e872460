/*
 * Holds the filters and print options of a report of titles as a flat bag of properties. Almost
 * every field is a string, dates and yes/no choices included. Nothing here formats or checks those
 * values, so the caller must build each one in the form the receiver expects. The only ints are
 * Empresa, Revenda, Usuario, TipoData, OpcaoImprimir and ValoresAdicionaisOrigem.
 */
using MelveLin.DTO.Models.Geral;
using Newtonsoft.Json;

namespace MelveLin.DTO.Requests.BeltaroAutoIntegrador
{
    public class ImprimirRelTitulosServicoModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string Marca { get; set; }
        public int Usuario { get; set; }
        /// <summary>
        /// A plain string here, unlike the sibling print models that derive it from a DateTime with
        /// the yyyy-MM-dd format; this class does no conversion.
        /// </summary>
        public string DataProcessamento { get; set; }

        public string LoginUsuario { get; set; }
        public string Situacao { get; set; }
        public string TipoTitulo { get; set; }
        /// <summary>
        /// Each range keeps its start and end in separate strings. Nothing ties them together or
        /// checks that the start comes first, so either one may be null on its own.
        /// </summary>
        public string DataEmissaoInicio { get; set; }
        public string DataEmissaoFim { get; set; }
        public int TipoData { get; set; }
        public string DataVencimentoInicio { get; set; }
        public string DataVencimentoFim { get; set; }
        public string DataPagamentoIni { get; set; }
        public string DataPagamentoFim { get; set; }
        /// <summary>
        /// ConsValorPagoPeriodo and the other flag-like fields are strings, so the values that mean
        /// on or off are chosen by the caller rather than fixed by a bool type.
        /// </summary>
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
        /// <summary>
        /// Caixas1 and Caixas2 pair by number with DataSaldoCaixa1 and DataSaldoCaixa2; when
        /// changing one member of a pair, keep the other in step.
        /// </summary>
        public string Caixas1 { get; set; }
        public string Caixas2 { get; set; }
        public string DataSaldoCaixa1 { get; set; }
        public string DataSaldoCaixa2 { get; set; }
        public int OpcaoImprimir { get; set; }
        public string ImprimirValoresAdicionais { get; set; }
        public int ValoresAdicionaisOrigem { get; set; }
        public string ContirbuicaoNoPgtoTitulo { get; set; }
        public string HoldBackNoPgtoTitulo { get; set; }
        public string FlowPlanNoPgtoTitulo { get; set; }
        public string BonusNoPgtoTitulo { get; set; }
    }
}
