/*
 * Renders the preliminary inventory report as a PDF for one company and branch, on behalf of a
 * given user. GeraRelatorio checks the user's permission, then PopulaDataSet loads the preliminary
 * inventory and the header data into the typed dataset, which RelatoriosModulo renders.
 */
using System.Data;
using System.Text;
using AspNetCore.Reporting;
using MelveLin.DTO.Models.Pecas;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Geral.Modulos.Cadastro.Usuarios;
using MelveLin.Infra.Modulos;

namespace MelveLin.Pecas.Modulos
{
    public class RelatorioPecPreviaInventarioModulo: BaseModulo
    {
        private const string NOME_RELATORIO = "PecPreviaInventario";

        private readonly PecPreviaInventarioDS DataSet;

        private readonly int empresa;
        private readonly int revenda;

        private readonly int usuario;

        public RelatorioPecPreviaInventarioModulo(int empresa, int revenda, int usuario)
        {
            DataSet = new PecPreviaInventarioDS();

            this.empresa = empresa;
            this.revenda = revenda;
            this.usuario = usuario;

            // Makes code-page encodings available to Encoding.GetEncoding under .NET Core before
            // rendering.
            System.Text.Encoding.RegisterProvider(System.Text.CodePagesEncodingProvider.Instance);
        }

        public byte[] GeraRelatorio()
        {
            // The permission check comes first, so a user without function 340 gets
            // BeltaroParametrosRequestInvalidos and no data is queried.
            if (!new FuncoesGerais().PermissaoFuncao(usuario, 340))
            {
                throw new BeltaroParametrosRequestInvalidos("Usuário não possui permissão para esta função.\r\nFunção [IMPRESSÃO DE DADOS EM GRADES DE RESULTADO(340)].");
            }

            PopulaDataSet();

            return RelatoriosModulo.GeraRelatorio(NOME_RELATORIO, DataSet, false, RenderType.PDF);
        }

        private void PopulaDataSet()
        {
            var dadosGeral = new PecRelatorioPreviaInventarioDadosGeralModel();

            // One call returns three collections, Geral, Grupo and CT, each copied into its own
            // dataset table below.
            PecPreviaInventarioModel previaInventario = new PecPreviaInventarioModulo().ObterPreviaInventario(empresa, revenda);

            // Trade name and legal name come from separate GerRevendaModulo instances for the same
            // company and branch.
            dadosGeral.NomeEmpresa = new GerRevendaModulo().RetornaNomeFantasia(empresa, revenda);
            dadosGeral.RazaoSocial = new GerRevendaModulo().RetornaRazaoSocial(empresa, revenda);
            dadosGeral.Titulo = "RELATÓRIO PRÉVIO DE INVENTÁRIO";
            dadosGeral.NomeUsuario = UsuariosModulo.BuscaNomeDoUsuario(usuario);

            //Inserção dos dados no relatório
            GerenciadorDataSet.Insere(DataSet.DadosGeral, dadosGeral);

            GerenciadorDataSet.Insere(DataSet.Geral, previaInventario.Geral.ToArray());
            GerenciadorDataSet.Insere(DataSet.Grupo, previaInventario.Grupo.ToArray());
            GerenciadorDataSet.Insere(DataSet.CT, previaInventario.CT.ToArray());
        }
    }
}
