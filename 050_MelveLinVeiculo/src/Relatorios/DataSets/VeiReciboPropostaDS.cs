/*
 * Builds an empty set of four report tables, each with its own row model taken from the
 * MelveLin.Controllers.Veiculos.Atendimento namespace. The properties are get-only and assigned
 * only in the constructor, so callers fill the existing tables rather than replace them.
 */
using MelveLin.Controllers.Veiculos.Atendimento;
using MelveLin.Oficina.Modulo;
using System.Data;

namespace MelveLin.Veiculo.Modulo
{
    /// <summary>
    /// Data set of the proposal receipt report (RelatorioVeiReciboPropostaModulo): the header table
    /// DadosGeral, the receipt, its customer and the payment rows.
    /// </summary>
    public class VeiReciboPropostaDS : DataSet
    {
        public TabelaRelatorio<VeiRelatorioReciboPropostaDadosGeralModel> DadosGeral { get; }
        public TabelaRelatorio<VeiRelatorioReciboPropostaModel> ReciboProposta { get; }
        public TabelaRelatorio<VeiRelatorioReciboPropostaClienteModel> Cliente { get; }
        public TabelaRelatorio<VeiRelatorioReciboPropostaPagamentoModel> Pagamento { get; }

        public VeiReciboPropostaDS()
        {
            DataSetName = "VeiReciboPropostaDS";
            DadosGeral = new TabelaRelatorio<VeiRelatorioReciboPropostaDadosGeralModel>("DadosGeral");
            Tables.Add(DadosGeral);
            ReciboProposta = new TabelaRelatorio<VeiRelatorioReciboPropostaModel>("ReciboProposta");
            Tables.Add(ReciboProposta);
            Cliente = new TabelaRelatorio<VeiRelatorioReciboPropostaClienteModel>("Cliente");
            Tables.Add(Cliente);
            Pagamento = new TabelaRelatorio<VeiRelatorioReciboPropostaPagamentoModel>("Pagamento");
            // Pagamento is added last, so Tables lists DadosGeral, ReciboProposta, Cliente and
            // Pagamento in that order.
            Tables.Add(Pagamento);
        }
    }
}
