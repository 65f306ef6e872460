/*
 * Renders the supplier receipt for disposal management as a PDF, looked up by receipt number.
 * PopulaDataSet loads the record, fills the placeholders of its template text and adds the date
 * line and branch address before GeraRelatorio renders the dataset.
 */
using System;
using AspNetCore.Reporting;
using MelveLin.Geral.Modulos.Cadastro.Usuarios;
using MelveLin.Infra.Modulos;

namespace MelveLin.Pecas.Modulos
{
    public class RelatorioPecReciboGestDescarteFornecedorModulo
    {
        private const string NOME_RELATORIO = "PecReciboGestDescarteFornecedor";

        private PecReciboGestDescarteFornecedorDS DataSet;
        private readonly PecReciboGestDescarteModulo pecReciboGestDescarteModulo;
        private long nroRecibo;

        public RelatorioPecReciboGestDescarteFornecedorModulo(long nroRecibo)
        {
            DataSet = new PecReciboGestDescarteFornecedorDS();
            pecReciboGestDescarteModulo = new PecReciboGestDescarteModulo();
            this.nroRecibo = nroRecibo;
        }

        public byte[] GeraRelatorio()
        {
            PopulaDataSet(nroRecibo);

            return RelatoriosModulo.GeraRelatorio(NOME_RELATORIO, DataSet, false, RenderType.PDF);
        }

        private void PopulaDataSet(long nroRecibo)
        {
            DateTime dataHoje = DateTime.Now.Date;

            var dadosReciboFornecedor = pecReciboGestDescarteModulo.ObterRegistroPecReciboGestDescarteFornecedor(nroRecibo);
            // Date line: city, the culture-dependent day-and-month pattern "M" and the year, all
            // upper-cased.
            string informacoesAdicionais = $"{dadosReciboFornecedor.CidadeRevenda}, {dataHoje.ToString("M")} de {dataHoje.ToString("yyyy")}".ToUpper();
            // <NOME_CLIENTE> and <GRUPO_PECAS> both receive the supplier name. A missing
            // DataInicial or DataFinal makes ?. yield null, and Replace with null removes that
            // placeholder.
            dadosReciboFornecedor.TextoRecibo =
                dadosReciboFornecedor.TextoRecibo
                .Replace("<NOME_CLIENTE>", dadosReciboFornecedor.NomeFornecedor)
                .Replace("<GRUPO_PECAS>", dadosReciboFornecedor.NomeFornecedor)
                .Replace("<QUANTIDADE>", dadosReciboFornecedor.QuantidadeRecibo.ToString())
                .Replace("<DATA_HOJE>", informacoesAdicionais)
                .Replace("<DATA_INICIAL>", dadosReciboFornecedor.DataInicial?.ToString("dd/MM/yyyy"))
                .Replace("<DATA_FINAL>", dadosReciboFornecedor.DataFinal?.ToString("dd/MM/yyyy"));

            string enderecoRevenda = $"{dadosReciboFornecedor.EnderecoRevenda}, {dadosReciboFornecedor.NroEnderecoRevenda} - {dadosReciboFornecedor.CidadeRevenda}";

            GerenciadorDataSet.Insere(DataSet.DadosReciboFornecedor, dadosReciboFornecedor);
            // The anonymous object's property names are informacoesAdicionais and enderecoRevenda;
            // unlike the customer receipt, there is no sale line here.
            GerenciadorDataSet.Insere(DataSet.InfoAdicional, new { informacoesAdicionais, enderecoRevenda });
        }

    }
}
