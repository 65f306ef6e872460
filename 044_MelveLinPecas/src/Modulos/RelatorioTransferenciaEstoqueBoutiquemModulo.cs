/*
 * Builds the boutique stock-transfer report as a PDF from a detail response. The constructor keeps
 * the company, dealer and model. GeraRelatorio fills the typed dataset with an emission block, the
 * header and the items, then passes it to the report renderer under the fixed report name.
 */
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Modulos;
using MelveLin.DTO.Models.Pecas;
using System;
using System.Data;
using AspNetCore.Reporting;

namespace MelveLin.Pecas.Modulos
{
    public class RelatorioTransferenciaEstoqueBoutiquemModulo : BaseModulo
    {
        private const string NOME_RELATORIO = "TransferenciaBoutique";

        private int Empresa;
        private int Revenda;
        private ResponseDetalhamento Model;
        private TransferenciaBoutiqueDS DataSet = new TransferenciaBoutiqueDS();

        public RelatorioTransferenciaEstoqueBoutiquemModulo(int Empresa, int Revenda, ResponseDetalhamento Model)
        {
            this.Empresa = Empresa;
            this.Revenda = Revenda;
            this.Model = Model;
        }

        public byte[] GeraRelatorio()
        {
            PopulaDataSet();
            return RelatoriosModulo.GeraRelatorio(NOME_RELATORIO, DataSet, false, RenderType.Pdf);
        }

        private void PopulaDataSet()
        {
            GerRevendaModulo revendaModulo = new GerRevendaModulo(Empresa, Revenda);

            DateTime Agora = DateTime.Now;
            string nomeFantasia = revendaModulo.ObterNomeFantasia(Empresa, Revenda);
            DetalhamentoModel headerDetalhamento = Model.HeaderDetalhamento;
            ItensDetalhamentoModel[] Itens = Model.ListaItens.ToArray();

            // headerDetalhamento refers to this same object, so the text set here is what goes
            // into the header table. Any code other than "M" reads Automática, and any code other
            // than "E" reads Saída.
            Model.HeaderDetalhamento.TipoTrans = Model.HeaderDetalhamento.TipoTrans == "M" ? "Manual" : "Automática";
            Model.HeaderDetalhamento.Operacao = Model.HeaderDetalhamento.Operacao == "E" ? "Entrada" : "Saída";

            // Adds a single row holding the current local time and the dealer's trade name.
            GerenciadorDataSet.Insere(DataSet.DadosAdicionais, new
            {
                Emissao = Agora,
                NomeFantasia = nomeFantasia
            });
            GerenciadorDataSet.Insere(DataSet.HeaderTransEstoqBoutique, headerDetalhamento);
            GerenciadorDataSet.Insere(DataSet.ItensTable, Itens);
        }

    }
}
