/*
 * Builds the proposal receipt report as a PDF. GeraRelatorio first fills the report's DataSet,
 * then renders it through RelatoriosModulo under the VeiReciboProposta name. PopulaDataSet reads
 * the branch's trade and company names and the user's name. It then fetches the receipt data and
 * inserts the general data, receipt, customer and payment objects into their DataSet tables.
 */
using AspNetCore.Reporting;
using MelveLin.Controllers.Veiculos.Atendimento;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.DTO.Models.Veiculo.Atendimento;
using MelveLin.Geral.Modulos;
using MelveLin.Geral.Modulos.Cadastro.Usuarios;
using MelveLin.Infra.Modulos;
using System.Text;

namespace MelveLin.Veiculo.Modulo
{
    public partial class RelatorioVeiReciboPropostaModulo
    {
        private const string NOME_RELATORIO = "VeiReciboProposta";

        public byte[] GeraRelatorio()
        {

            // Fills DataSet, which the render below reads, so it has to run first.
            PopulaDataSet();

            return RelatoriosModulo.GeraRelatorio(NOME_RELATORIO, DataSet, false, RenderType.PDF);
        }

        private void PopulaDataSet()
        {
            VeiRelatorioReciboPropostaDadosGeralModel dadosGeral = new VeiRelatorioReciboPropostaDadosGeralModel();
            GerRevendaModulo revenda = new GerRevendaModulo();
            dadosGeral.NomeEmpresa = revenda.RetornaNomeFantasia(parametros.Empresa, parametros.Revenda);
            dadosGeral.RazaoSocial = revenda.RetornaRazaoSocial(parametros.Empresa, parametros.Revenda);
            dadosGeral.NomeUsuario = UsuariosModulo.BuscaNomeDoUsuario(usuario);
            // The company name is read first because the receipt query takes it as an argument.
            VeiRelatorioReciboPropostaResultModel dados = ObterRelatorioReciboProposta(dadosGeral.RazaoSocial);
            GerenciadorDataSet.Insere(DataSet.DadosGeral, dadosGeral);
            GerenciadorDataSet.Insere(DataSet.ReciboProposta, dados.ReciboProposta);
            GerenciadorDataSet.Insere(DataSet.Cliente, dados.Cliente);
            // Pagamento is a list and is passed as an array, while the other tables each get a
            // single object.
            GerenciadorDataSet.Insere(DataSet.Pagamento, dados.Pagamento.ToArray());
        }
    }
}
