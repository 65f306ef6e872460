/*
 * Renders the customer receipt for disposal management as a PDF, looked up by receipt number.
 * PopulaDataSet loads the receipt record, fills the placeholders of its template text, builds
 * three extra lines of text and inserts them into the typed dataset before GeraRelatorio renders
 * it.
 */
using System;
using AspNetCore.Reporting;
using MelveLin.Geral.Modulos.Cadastro.Usuarios;
using MelveLin.Infra.Modulos;
using MelveLin.Pecas.Model;

namespace MelveLin.Pecas.Modulos
{
    public class RelatorioPecReciboGestDescarteClienteModulo
    {
        private const string NOME_RELATORIO = "PecReciboGestDescarteCliente";

        private PecReciboGestDescarteClienteDS DataSet;
        private readonly PecReciboGestDescarteModulo pecReciboGestDescarteModulo;
        private long nroRecibo;

        public RelatorioPecReciboGestDescarteClienteModulo(long nroRecibo)
        {
            DataSet = new PecReciboGestDescarteClienteDS();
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

            var dadosReciboCliente = pecReciboGestDescarteModulo.ObterRegistroPecReciboGestDescarteCliente(nroRecibo);

            // When no receipt is found, both tables stay empty and the report is still rendered.
            if (dadosReciboCliente != null)
            {
                // City, then the day-and-month pattern "M" and the year, all upper-cased; "M"
                // follows the current culture, so its wording depends on the server culture.
                string informacoesAdicionais = $"{dadosReciboCliente.CidadeRevenda}, {dataHoje.ToString("M")} de {dataHoje.ToString("yyyy")}".ToUpper();

                // Each placeholder is replaced wherever it occurs in the template; a null value
                // removes the placeholder, since string.Replace treats a null replacement as
                // empty.
                dadosReciboCliente.TextoRecibo =
                    dadosReciboCliente.TextoRecibo
                    .Replace("<NOME_CLIENTE>", dadosReciboCliente.NomeCliente)
                    .Replace("<CPF_CNPJ>", dadosReciboCliente.CpfCliente)
                    .Replace("<GRUPO_PECAS>", dadosReciboCliente.GrupoPeca)
                    .Replace("<ITEM>", dadosReciboCliente.DescricaoItem)
                    .Replace("<QUANTIDADE>", dadosReciboCliente.QuantidadeRecibo.ToString())
                    .Replace("<NRO_NF>", dadosReciboCliente.NotaFiscal.ToString())
                    .Replace("<DATA_HOJE>", informacoesAdicionais);

                string enderecoRevenda = $"{dadosReciboCliente.EnderecoRevenda}, {dadosReciboCliente.NroEnderecoRevenda} - {dadosReciboCliente.CidadeRevenda}";
                string informacoesVenda = $"Quantidade de {dadosReciboCliente.DescricaoItem}: {dadosReciboCliente.QuantidadeRecibo} / Número da Venda: {dadosReciboCliente.NotaFiscal}-NF";

                GerenciadorDataSet.Insere(DataSet.DadosReciboCliente, dadosReciboCliente);
                // The anonymous object's property names are the variable names:
                // informacoesAdicionais, enderecoRevenda and informacoesVenda.
                GerenciadorDataSet.Insere(DataSet.InfoAdicional, new { informacoesAdicionais, enderecoRevenda, informacoesVenda });

            }
        }

    }
}
