/*
 * Turns an inventory-adjustment print request into a PDF. The request's header/footer, item data
 * and info objects are copied as they are into the three tables of ImprimeAjusteInventarioDS, then
 * rendered. The bytes are returned with the file name ImprimeAjusteInventario.pdf, and no database
 * is read.
 */
using MelveLin.DTO.Models.Pecas;
using iTextSharp.text;
using iTextSharp.text.pdf;
using MelveLin.Infra.Modulos;

namespace MelveLin.Pecas.Modulos
{
    public class RelatorioImprimeAjusteInventario
    {
        #region [ Constructor ]

        public RelatorioImprimeAjusteInventario(AjusteIndividualInventarioRelatorioRequest request)
        {
            this.DataSet = new ImprimeAjusteInventarioDS();
            this.Request = request;
        }

        #endregion

        #region [ Constantes ]

        private const string NOME_RELATORIO = "ImprimeAjusteInventario";

        #endregion

        #region [ Variáveis ]

        private ImprimeAjusteInventarioDS DataSet { get; set; }

        private AjusteIndividualInventarioRelatorioRequest Request { get; set; }

        #endregion

        #region [ Métodos Relatório ]

        /// <summary>
        /// Pairs the rendered bytes with a file name built from the report name plus ".pdf".
        /// </summary>
        public ImprimeAjusteInventarioModel GeraRelatorioAjusteInventario()
        {
            return new ImprimeAjusteInventarioModel
            {
                NomeRelatorio = $"{NOME_RELATORIO}.pdf",
                Arquivo = GeraRelatorio()
            };
        }

        private byte[] GeraRelatorio()
        {
            this.PopulaDataSet();

            return RelatoriosModulo.GeraRelatorio(NOME_RELATORIO, this.DataSet, false, AspNetCore.Reporting.RenderType.PDF);
        }

        #endregion

        #region [ Métodos ModelDataSet ]

        private void PopulaDataSet()
        {
            GerenciadorDataSet.Insere(this.DataSet.CabecalhoRodape, Request.CabecalhoRodape);
            GerenciadorDataSet.Insere(this.DataSet.DadosItem, Request.DadosItem);
            GerenciadorDataSet.Insere(this.DataSet.InfoModel, Request.InfoModel);
        }

        #endregion
    }
}
