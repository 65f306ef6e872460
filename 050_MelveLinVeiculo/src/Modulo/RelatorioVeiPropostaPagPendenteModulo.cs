/*
 * Produces the pending-payments proposal report as a PDF. The constructor stores the filter model
 * and the print option. GeraRelatorio then has PopulaDataSet fetch the pending rows for those
 * filters and build one general-data row with the trade name, corporate name, fixed title and user
 * name. Both are inserted before rendering.
 */
using AspNetCore.Reporting;
using MelveLin.DTO.Models.Veiculo.Atendimento;
using MelveLin.Geral.Modulos;
using MelveLin.Geral.Modulos.Cadastro.Usuarios;
using MelveLin.Infra.Modulos;
using System.Text;

namespace MelveLin.Veiculo.Modulo
{
    public class RelatorioVeiPropostaPagPendenteModulo
    {
        private const string NOME_RELATORIO = "VeiPropostaPagPendente";

        private readonly VeiPropostaPagPendenteDS DataSet;
        private readonly VeiParametrosPropostaPagPendenteModel parametros;
        private readonly int opcaoImpressao;
        public RelatorioVeiPropostaPagPendenteModulo(VeiParametrosPropostaPagPendenteModel parametros, int opcaoImpressao)
        {
            DataSet = new VeiPropostaPagPendenteDS();
            this.parametros = parametros;
            this.opcaoImpressao = opcaoImpressao;
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
        }
        public byte[] GeraRelatorio()
        {

            PopulaDataSet();

            return RelatoriosModulo.GeraRelatorio(NOME_RELATORIO, DataSet, false, RenderType.PDF);
        }

        private void PopulaDataSet()
        {
            var dadosGeral = new VeiRelatorioPropostaPagPendenteDadosGeralModel();
            // The print option goes straight to the query module; this class does not interpret
            // it.
            var listaPagamentoPendente = new VeiPropostaPagPendenteModulo().ObterListaPropostaPagPendenteRelatorio(parametros, opcaoImpressao);
            dadosGeral.NomeEmpresa = new GerRevendaModulo().RetornaNomeFantasia(parametros.Empresa, parametros.Revenda);
            dadosGeral.RazaoSocial = new GerRevendaModulo().RetornaRazaoSocial(parametros.Empresa, parametros.Revenda);
            dadosGeral.Titulo = "Relatório de Pagamentos Pendentes";
            // Usuario is nullable, and a null value throws InvalidOperationException here, before
            // anything is inserted into the data set.
            dadosGeral.NomeUsuario = UsuariosModulo.BuscaNomeDoUsuario(parametros.Usuario.Value);
            GerenciadorDataSet.Insere(DataSet.DadosGeral, dadosGeral);
            GerenciadorDataSet.Insere(DataSet.PropostaPagPendente, listaPagamentoPendente.ToArray());
        }
    }
}
