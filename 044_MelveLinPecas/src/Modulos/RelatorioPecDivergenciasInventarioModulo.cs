/*
 * Renders the inventory divergences report as a PDF for one user. GeraRelatorio first checks that
 * the user holds function permission 340 and throws otherwise. PopulaDataSet then fetches the
 * divergence list for the given parameters and builds one header row with the dealer's trade name
 * and company name, a fixed title and the user's name. Both are written to the dataset.
 */
using System.Linq;
using System.Text;
using MelveLin.DTO.Models.Pecas;
using System.Data;
using MelveLin.Geral;
using MelveLin.Infra.Modulos;
using MelveLin.Geral.Modulos;
using MelveLin.ExceptionManager;
using MelveLin.Geral.Modulos.Cadastro.Usuarios;

namespace MelveLin.Pecas.Modulos
{
    public class RelatorioPecDivergenciasInventarioModulo : BaseModulo
    {
        #region [ Constructor ]

        public RelatorioPecDivergenciasInventarioModulo(PecParametrosDivergenciasInventarioModel parametros, int usuario)
        {
            this.DataSet = new PecDivergenciasInventarioDS();
            this.parametros = parametros;
            this.usuario = usuario;

            // http://go.microsoft.com/fwlink/?LinkId=198770
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
        }

        #endregion

        #region [ Constantes ]

        private const string NOME_RELATORIO = "PecDivergenciasInventario";

        #endregion

        #region [ Variáveis ]

        private PecDivergenciasInventarioDS DataSet { get; set; }

        private PecParametrosDivergenciasInventarioModel parametros { get; set; }

        private int usuario { get; set; }

        #endregion

        public byte[] GeraRelatorio()
        {
            var geral = new FuncoesGerais();

            // The check runs before PopulaDataSet, so a user without permission gets the exception
            // and no divergence data is loaded.
            if (!geral.PermissaoFuncao(usuario, 340))
            {
                throw new BeltaroParametrosRequestInvalidos($"Usuário não possui permissão para esta função.\r\nFunção [{"IMPRESSÃO DE DADOS EM GRADES DE RESULTADO(340)"}].");
            }

            this.PopulaDataSet();

            return RelatoriosModulo.GeraRelatorio(NOME_RELATORIO, this.DataSet, false, AspNetCore.Reporting.RenderType.PDF);
        }
        private void PopulaDataSet()
        {
            var dadosGerais = new PecRelatorioDivergenciasInventarioModel();
            // The divergence list is produced entirely by PecDivergenciasInventarioModulo from the
            // same parameters that supply the dealer.
            var listaDivergencias = new PecDivergenciasInventarioModulo().ObterListaDivergenciasInventario(parametros);
            var revenda = new GerRevendaModulo(parametros.Empresa, parametros.Revenda);

            // The header names come from the dealer identified by parametros.Empresa and
            // parametros.Revenda.
            dadosGerais.NomeEmpresa = revenda.RetornaNomeFantasia(parametros.Empresa, parametros.Revenda);
            dadosGerais.RazaoSocial = revenda.RetornaRazaoSocial(parametros.Empresa, parametros.Revenda);
            dadosGerais.Titulo = $"RELATÓRIO DE DIVERGÊNCIAS";
            dadosGerais.NomeUsuario = UsuariosModulo.BuscaNomeDoUsuario(usuario);

            GerenciadorDataSet.Insere(DataSet.DadosGeral, dadosGerais);
            GerenciadorDataSet.Insere(DataSet.DivergenciasInventario, listaDivergencias.ToArray());

        }
    }
}
