/*
 * Builds the PDF report of inventory items that were not counted, for the company, branch, user
 * and stock filter carried in the request. GeraRelatorio first fills the typed dataset through
 * PopulaDataSet, which loads the item rows and a single header row, then hands the dataset to
 * RelatoriosModulo under the report name.
 */
using System;
using AspNetCore.Reporting;
using MelveLin.DTO.Models.Pecas;
using MelveLin.Geral.Modulos;
using MelveLin.Geral.Modulos.Cadastro.Usuarios;
using MelveLin.Infra.Modulos;

namespace MelveLin.Pecas.Modulos
{
    public class RelatorioPecItensNaoContadosModulo
    {
        private const string NOME_RELATORIO = "PecItensNaoContados";

        private PecItensNaoContadosDS DataSet;

        private readonly ConsultaItensNaoContadosRequest parametros;

        public RelatorioPecItensNaoContadosModulo(ConsultaItensNaoContadosRequest parametros)
        {
            DataSet = new PecItensNaoContadosDS();

            this.parametros = parametros;

            // Registers code-page encodings so Encoding.GetEncoding can resolve legacy code pages
            // under .NET Core; it runs on every construction, before any rendering.
            System.Text.Encoding.RegisterProvider(System.Text.CodePagesEncodingProvider.Instance);
        }

        public byte[] GeraRelatorio()
        {
            PopulaDataSet();

            return RelatoriosModulo.GeraRelatorio(NOME_RELATORIO, DataSet, false, RenderType.PDF);
        }

        private void PopulaDataSet()
        {
            var dadosGeral = new RelatorioItensNaoContadosDadosGeralModel();

            var itensRelatorio = new PecItemInventarioModulo().ImprimirConsultaItensNaoContados(parametros);
            
            GerRevendaModulo revendaModulo = new GerRevendaModulo(parametros.Empresa, parametros.Revenda);

            dadosGeral.NomeEmpresa = revendaModulo.RetornaNomeFantasia(parametros.Empresa, parametros.Revenda);
            dadosGeral.RazaoSocial = revendaModulo.RetornaRazaoSocial(parametros.Empresa, parametros.Revenda);
            dadosGeral.NomeUsuario = UsuariosModulo.BuscaNomeDoUsuario(parametros.Usuario);
            dadosGeral.DataTexto = DateTime.Now.ToString("dd/MM/yyyy");
            // A null or zero FiltroEstoque gives the ESTOQUE title; any other value, such as 1,
            // gives BOUTIQUE.
            dadosGeral.Titulo = parametros.FiltroEstoque == null || parametros.FiltroEstoque == 0 ? "RELATÓRIO DE ITENS NÃO CONTADOS - ESTOQUE" : "RELATÓRIO DE ITENS NÃO CONTADOS - BOUTIQUE";

            GerenciadorDataSet.Insere(DataSet.DadosGeral, dadosGeral);
            GerenciadorDataSet.Insere(DataSet.DadosTabela, itensRelatorio.ToArray());
        }
    }
}
