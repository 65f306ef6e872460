/*
 * Renders one of four summary variants of the proposals-by-finance-company report, selected by the
 * string escolhaResumo. PopulaDataSet inserts a header with the trade name, then runs the matching
 * summary query into its own table. GeraRelatorio then maps the same string to a report name and
 * renders the shared data set as a PDF. Both methods compare escolhaResumo with exact,
 * case-sensitive string equality, so the two if-chains must stay in step when an option is added.
 */
using AspNetCore.Reporting;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.ExceptionManager;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Modulos;

namespace MelveLin.Veiculo.Modulo
{
    public class RelatorioResumosPropostaPorFinanceiraModulo : BaseModulo
    {
        /// <summary>
        /// Kept per instance and written into by each GeraRelatorio call.
        /// </summary>
        private PropostaPorFinanceiraDS dataSet = new PropostaPorFinanceiraDS();

        public byte[] GeraRelatorio(ParametrosConsultaPropostaPorFinanceira parametros, string escolhaResumo)
        {
            // The data set is filled before the option is validated. An unrecognised value such as
            // "vendedor" still falls into the last branch of PopulaDataSet and runs the
            // departamento query, and only afterwards does the else below throw.
            PopulaDataSet(parametros, escolhaResumo);

            string nomeRelatorio;
            if (escolhaResumo == "Vendedor")
            {
                nomeRelatorio = "ResumoVendedorPropostaPorFinanceira";
            }
            else if (escolhaResumo == "Caixa")
            {
                nomeRelatorio = "ResumoCaixaPropostaPorFinanceira";
            }
            else if (escolhaResumo == "Departamento")
            {
                nomeRelatorio = "ResumoDepartamentoPropostaPorFinanceira";
            }
            else if (escolhaResumo == "Financeira")
            {
                nomeRelatorio = "ResumoFinanceiraPropostaPorFinanceira";
            }
            else
            {
                // Null and any string other than the four exact names end here, with status 412
                // attached to the message.
                throw new BeltaroException(" Opção de impressão inválida!", null, 412);
            }

            return RelatoriosModulo.GeraRelatorio(nomeRelatorio, dataSet, false, RenderType.PDF);
        }

        private void PopulaDataSet(ParametrosConsultaPropostaPorFinanceira parametros, string escolhaResumo)
        {
            RelatorioPropostaPorFinanceiraCabecalho cabecalho = new RelatorioPropostaPorFinanceiraCabecalho();
            cabecalho.NomeFantasia = new GerRevendaModulo().RetornaNomeFantasia(parametros.Empresa, parametros.Revenda);
            GerenciadorDataSet.Insere(dataSet.DadosCabecalho, cabecalho);

            // There is no explicit "Departamento" test: that value and any unmatched one take the
            // final else branch.
            if (escolhaResumo == "Vendedor")
            {
                List<ConsultaPropostaPorFinanceiraResult> listaPropostaPorFinanceira = new VeiPropostaModulo().ConsultaResumoDeVendedorEmPropostaPorFinanceira(parametros);
                GerenciadorDataSet.Insere(dataSet.ResumoVendedorPropostaFinanceira, listaPropostaPorFinanceira.ToArray());
            }
            else if (escolhaResumo == "Caixa")
            {
                List<ConsultaPropostaPorFinanceiraResult> listaPropostaPorFinanceira = new VeiPropostaModulo().ConsultaResumoDeCaixaEmPropostaPorFinanceira(parametros);
                GerenciadorDataSet.Insere(dataSet.ResumoCaixaPropostaFinanceira, listaPropostaPorFinanceira.ToArray());
            }
            else if (escolhaResumo == "Financeira")
            {
                List<ConsultaPropostaPorFinanceiraResult> listaPropostaPorFinanceira = new VeiPropostaModulo().ConsultaResumoDeFinanceiraEmPropostaPorFinanceira(parametros);
                GerenciadorDataSet.Insere(dataSet.ResumoFinanceiraPropostaFinanceira, listaPropostaPorFinanceira.ToArray());
            }
            else
            {
                List<ConsultaPropostaPorFinanceiraResult> listaPropostaPorFinanceira = new VeiPropostaModulo().ConsultaResumoDeDepartamentosEmPropostaPorFinanceira(parametros);
                GerenciadorDataSet.Insere(dataSet.ResumoDepartamentoPropostaFinanceira, listaPropostaPorFinanceira.ToArray());
            }
        }
    }
}
