/*
 * Builds the proposals-by-finance-company report as a PDF. GeraRelatorio first fills the
 * instance's typed data set through PopulaDataSet, which queries the proposals for the given
 * parameters, adds a header row with the dealership's trade name and puts the rows into one detail
 * table chosen by the grouping option. The filled data set is then rendered under the fixed report
 * name.
 */
using AspNetCore.Reporting;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Modulos;

namespace MelveLin.Veiculo.Modulo
{
    public class RelatorioPropostaPorFinanceiraModulo : BaseModulo
    {
        /// <summary>
        /// Created once per instance and never cleared here, so GeraRelatorio writes into this same
        /// object on every call.
        /// </summary>
        private PropostaPorFinanceiraDS dataSet = new PropostaPorFinanceiraDS();
        private const string NOME_RELATORIO = "PropostaPorFinanceira";

        public byte[] GeraRelatorio(ParametrosConsultaPropostaPorFinanceira parametros)
        {
            PopulaDataSet(parametros);

            return RelatoriosModulo.GeraRelatorio(NOME_RELATORIO, dataSet, false, RenderType.PDF);
        }

        private void PopulaDataSet(ParametrosConsultaPropostaPorFinanceira parametros)
        {
            List<ConsultaPropostaPorFinanceiraResult> listaPropostaPorFinanceira = new VeiPropostaModulo().ConsultaPropostaPorFinanceira(parametros);

            RelatorioPropostaPorFinanceiraCabecalho cabecalho = new RelatorioPropostaPorFinanceiraCabecalho();
            cabecalho.NomeFantasia = new GerRevendaModulo().RetornaNomeFantasia(parametros.Empresa, parametros.Revenda);
            GerenciadorDataSet.Insere(dataSet.DadosCabecalho, cabecalho);

            // Every option receives the same rows, only in a different table: each QuebraOpcoes
            // value sends the whole list into its own table. Any other value leaves every detail
            // table empty, so the PDF carries only the header.
            switch (parametros.QuebraOpcoes)
            {
                case QuebraOpcoes.Departamento:
                    GerenciadorDataSet.Insere(dataSet.DadosFinanceiraPropostaDepartamento, listaPropostaPorFinanceira.ToArray());
                    break;

                case QuebraOpcoes.Caixa:
                    GerenciadorDataSet.Insere(dataSet.DadosFinanceiraPropostaCaixa, listaPropostaPorFinanceira.ToArray());
                    break;

                case QuebraOpcoes.Financeira:
                    GerenciadorDataSet.Insere(dataSet.DadosFinanceiraPropostaFinanceira, listaPropostaPorFinanceira.ToArray());
                    break;

                case QuebraOpcoes.Vendedor:
                    GerenciadorDataSet.Insere(dataSet.DadosFinanceiraPropostaVendedor, listaPropostaPorFinanceira.ToArray());
                    break;

                case QuebraOpcoes.SemQuebra:
                    GerenciadorDataSet.Insere(dataSet.DadosFinanceiraPropostaGeral, listaPropostaPorFinanceira.ToArray());
                    break;
                default:
                    break;
            }
        }
    }
}
