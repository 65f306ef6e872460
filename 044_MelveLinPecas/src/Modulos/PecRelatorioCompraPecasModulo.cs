/*
 * Produces the parts-purchase report as Excel bytes. It loads the purchase list for the parameters
 * and break option, then builds one header row with the company names, title, issue period, user
 * name and a system label. Finally it renders the PecCompraPecas template.
 */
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

namespace MelveLin.Pecas.Modulos
{
    public class PecRelatorioCompraPecasModulo : BaseModulo
    {
        private const string NOME_RELATORIO = "PecCompraPecas";

        private PecCompraPecasDS DataSet;
        private PecParametrosCompraPecasModel parametros;
        private int opcaoQuebra;

        public PecRelatorioCompraPecasModulo(PecParametrosCompraPecasModel parametros, int opcaoQuebra)
        {
            this.DataSet = new PecCompraPecasDS();
            this.parametros = parametros;
            // Only forwarded to ObterListaCompraPecas; nothing else in this class reads it.
            this.opcaoQuebra = opcaoQuebra;
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
        }

        public byte[] GeraRelatorio()
        {
            PopulaDataSet();
            return RelatoriosModulo.GeraRelatorio(NOME_RELATORIO, DataSet, false, RenderType.EXCEL);
        }

        private void PopulaDataSet()
        {
            var dadosGerais = new PecRelatorioCompraPecasDadosGeraisModel();
            var lista = new PecCompraPecasModulo().ObterListaCompraPecas(parametros, opcaoQuebra);
            dadosGerais.NomeEmpresa = new GerRevendaModulo().RetornaNomeFantasia(parametros.Empresa, parametros.Revenda);
            dadosGerais.RazaoSocial = new GerRevendaModulo().RetornaRazaoSocial(parametros.Empresa, parametros.Revenda);
            dadosGerais.Titulo = "Relatório de Compras de Peças";
            // DataInicial, DataFinal and Usuario are read through .Value, so all three must be
            // set, and the dates appear formatted as dd/MM/yyyy.
            dadosGerais.PeriodoEmissao = "Emissão : " + parametros.DataInicial.Value.ToString("dd/MM/yyyy") + " a " + parametros.DataFinal.Value.ToString("dd/MM/yyyy");
            dadosGerais.NomeUsuario = UsuariosModulo.BuscaNomeDoUsuario(parametros.Usuario.Value);
            // The store's MARCA setting picks the system label: 'TOYO' gives 'Sistema MelveLin',
            // and any other value gives 'Sistema Apollo'.
            if (GerRevendaModulo.BuscaGerRevenda(parametros.Empresa, parametros.Revenda, "MARCA") == "TOYO")
            {
                dadosGerais.Marca = "Sistema MelveLin";
            }
            else
            {
                dadosGerais.Marca = "Sistema Apollo";
            }

            GerenciadorDataSet.Insere(DataSet.DadosGeral, dadosGerais);
            GerenciadorDataSet.Insere(DataSet.CompraPecas, lista.ToArray());
        }
    }
}
