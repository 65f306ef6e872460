/*
 * Turns the print parameters of a financial movement listing into a PDF. The constructor keeps the
 * parameters and a new MovimentacaoFinanceiraDS. GeraRelatorio then fills that data set table by
 * table through GerenciadorDataSet and hands it, with the report name, to RelatoriosModulo for PDF
 * rendering. The data set has to be filled before rendering, which is why GeraRelatorio calls
 * PopulaDataSet first.
 */
using MelveLin.DTO.Models.Financeiro;
using MelveLin.Infra.Modulos;

namespace MelveLin.Financeiro.Modulos
{
    /// <summary>
    /// Renders the financial movement report from the header and query already built by
    /// MovimentacaoFinanceiraModulo; no database query is made here.
    /// </summary>
    public class RelatorioMovimentacaoFinanceiraModulo
    {
        /// <summary>
        /// Used both as the report name given to the renderer and as the base of the returned file
        /// name.
        /// </summary>
        private const string NOME_RELATORIO = "MovimentacaoFinanceira";

        private MovimentacaoFinanceiraDS DataSet { get; set; }

        private MovimentacaoFinanceiraImpParamModel Param { get; set; }

        public RelatorioMovimentacaoFinanceiraModulo(MovimentacaoFinanceiraImpParamModel param)
        {
            this.DataSet = new MovimentacaoFinanceiraDS();
            this.Param = param;
        }

        /// <summary>
        /// The file name is the report name with ".pdf", e.g. "MovimentacaoFinanceira.pdf".
        /// </summary>
        public MovimentacaoFinanceiraRelatorioModel GeraRelatorioMovimentacaoFinanceira()
        {
            return new MovimentacaoFinanceiraRelatorioModel
            {
                NomeRelatorio = $"{NOME_RELATORIO}.pdf",
                Arquivo = GeraRelatorio()
            };
        }

        private byte[] GeraRelatorio()
        {
            this.PopulaDataSet();

            return RelatoriosModulo.GeraRelatorio(NOME_RELATORIO, this.DataSet, false, AspNetCore.Reporting.RenderType.Pdf);
        }

        private void PopulaDataSet()
        {
            // The parameters row is always written, while header, query, totals and movements are
            // added only when present, so a null Consulta gives a report with only parameters and
            // header.
            GerenciadorDataSet.Insere(this.DataSet.Parametros, Param);

            if (Param.Cabecalho != null)
                GerenciadorDataSet.Insere(this.DataSet.Cabecalho, Param.Cabecalho);

            if (Param.Consulta == null)
                return;

            GerenciadorDataSet.Insere(this.DataSet.Consulta, Param.Consulta);
            GerenciadorDataSet.Insere(this.DataSet.TotalReceber, Param.Consulta.TotalReceber);
            GerenciadorDataSet.Insere(this.DataSet.TotalPagar, Param.Consulta.TotalPagar);

            if (Param.Consulta.Movimentos != null)
                GerenciadorDataSet.Insere(this.DataSet.Movimentos, Param.Consulta.Movimentos.ToArray());
        }
    }
}
