/*
 * Builds the counting-support report as Excel bytes for a user who holds permission for function
 * 340. It loads the counting list and picks the header text depending on whether any item belongs
 * to a CWS inventory client. It then splits the items into page groups and fills the
 * PecApoioContagemDS tables before rendering. While grouping, each item's group number and line
 * position are saved through PecItemInventarioModulo, so generating the report also writes to the
 * database.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using AspNetCore.Reporting;

using MelveLin.DTO.Models.Pecas;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Geral.Modulos.Cadastro.Usuarios;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using Microsoft.EntityFrameworkCore;

namespace MelveLin.Pecas.Modulos
{
    /// <summary>
    /// Builds the counting-support Excel report. Building it also writes each item's page group and
    /// line position back through AtualizarBrirazoContagem.
    /// </summary>
    public class PecRelatorioApoioContagemModulo : BaseModulo
    {
        private const string NOME_RELATORIO = "PecApoioContagem";
        /// <summary>
        /// Set by PopulaDataSet and kept on the instance; once true it stays true for later calls
        /// on the same object.
        /// </summary>
        private bool InventarioCws = false;
        private int ItemCws = 0;

        private readonly PecApoioContagemDS DataSet;
        private readonly PecParametrosApoioContagem parametros;
        private readonly int usuario;

        public PecRelatorioApoioContagemModulo(PecParametrosApoioContagem parametros, int usuario)
        {
            DataSet = new PecApoioContagemDS();
            this.parametros = parametros;
            this.usuario = usuario;
            // Makes code-page encodings available, which .NET Core does not load by default,
            // before any report is rendered.
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
        }

        public byte[] GeraRelatorio()
        {
            // Permission is checked before any data is read, so a user without function 340 gets
            // BeltaroParametrosRequestInvalidos and no rows are queried or updated.
            var permissao = new FuncoesGerais().PermissaoFuncao(usuario, 340, null);
            if (!permissao)
            {
                throw new BeltaroParametrosRequestInvalidos(
                  string.Format("Usuário não possui permissão para esta função." +
                    "\r\nFunção [{0}].", "IMPRESSÃO DE DADOS EM GRADES DE RESULTADO(340)")
                    );
            }

            PopulaDataSet();
            return RelatoriosModulo.GeraRelatorio(NOME_RELATORIO, DataSet, false, RenderType.EXCEL);
        }

        private void PopulaDataSet()
        {
            var dadosGerais = new PecRelatorioApoioContagemDadosGeralModel();

            var lista = new PecApoioContagemModulo().ObterListaApoioContagem(parametros);

            GerRevendaModulo rev = new GerRevendaModulo(parametros.Empresa, parametros.Revenda);

            PecApoioContagemModulo pecApoioContagemModulo = new PecApoioContagemModulo();

            // ItemCws ends up holding the id of the last item with a non-zero IdClienteItensCws,
            // and that id picks the client name shown in the header.
            foreach (PecApoioContagemModel item in lista.Cast<PecApoioContagemModel>().Where(item => item.IdClienteItensCws != 0))
            {
                ItemCws = item.IdClienteItensCws;
                InventarioCws = true;
            }

            if (InventarioCws)
            {
                dadosGerais.RazaoSocial = pecApoioContagemModulo.RetornaClienteCws(parametros.Empresa, parametros.Revenda, ItemCws);
                dadosGerais.Titulo = "APOIO À CONTAGEM - INVENTÁRIO CWS";
            }
            else
            {
                dadosGerais.RazaoSocial = rev.RetornaRazaoSocial(parametros.Empresa, parametros.Revenda);
                dadosGerais.Titulo = "RELATÓRIO DE APOIO À CONTAGEM";
            }

            dadosGerais.NomeEmpresa = rev.RetornaNomeFantasia(parametros.Empresa, parametros.Revenda);
            // The formatted CNPJ is appended to the trade name, giving the form 'Name - CNPJ:
            // <formatted>'.
            dadosGerais.NomeEmpresa = dadosGerais.NomeEmpresa + " - CNPJ: " + CNPUtils.FormataCNPJ(rev.CNPJ);
            dadosGerais.NomeUsuario = UsuariosModulo.BuscaNomeDoUsuario(usuario);
            dadosGerais.SeqContagem = parametros.SeqContagem;
            // The parameters say what to show, while the header stores the opposite, what to hide.
            dadosGerais.OcultaSaldoInventario = !parametros.MostrarSaldoInventario;
            dadosGerais.OcultaDadosAssinatura = !parametros.ImprimeDadosAssinatura;
            // Grouping runs only after OcultaDadosAssinatura is known, since hiding the signature
            // block adds two lines to each group's limit.
            lista = AtualizarListaApoioContagem(lista, dadosGerais.OcultaDadosAssinatura);

            GerenciadorDataSet.Insere(DataSet.DadosGeral, dadosGerais);
            GerenciadorDataSet.Insere(DataSet.ApoioContagem, lista.ToArray());
        }

        private static List<PecApoioContagemModel> AtualizarListaApoioContagem(List<PecApoioContagemModel> list, bool ocultaDadosAssinatura)
        {
            int groupKey = 1;
            int itemNaTabela = 1;
            int limiteLinhasPorGrupo = 18;
            int linesPerFooter = 2;
            // Starts as null, but the first item still never triggers a break, because the
            // itemNaTabela > 1 test blocks it.
            string valorGroup = null;

            if (ocultaDadosAssinatura)
            {
                limiteLinhasPorGrupo = limiteLinhasPorGrupo + linesPerFooter;
            }

            PecItemInventarioModulo pecItemInventarioModulo = new PecItemInventarioModulo();

            foreach (var item in list)
            {
                // Descriptions longer than 30 characters are cut to their first 30.
                item.DesItemEstoque = item.DesItemEstoque.Length > 30 ? item.DesItemEstoque[..30] : item.DesItemEstoque;
                // A new group starts when the current one is full or when GroupExpression differs
                // from the previous item's, but never while the group is still empty.
                if (itemNaTabela >= limiteLinhasPorGrupo || valorGroup != item.GroupExpression && itemNaTabela > 1)
                {
                    groupKey++;
                    itemNaTabela = 1;
                }
                item.GroupExpressionLineBreak = (string)$"{groupKey}";
                // Persists the group and line for each item, passing SeqContagem + 1 as the count
                // sequence; this runs once per item inside the loop.
                pecItemInventarioModulo.AtualizarBrirazoContagem(item.Empresa, item.Revenda, item.ItemEstoque, item.SeqContagem + 1, groupKey, itemNaTabela);
                itemNaTabela++;
                valorGroup = item.GroupExpression;
            }

            // Items are changed in place, so the returned list is the same instance that was
            // passed in.
            return list;
        }
    }
}
