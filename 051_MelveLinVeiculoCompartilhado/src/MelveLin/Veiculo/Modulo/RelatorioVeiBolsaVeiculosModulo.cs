/*
 * Builds the vehicle pool ("bolsa de veículos") report as PDF bytes. GeraRelatorio first fills the
 * instance's typed dataSet through PopulaDataSet, which adds a header row and the vehicle list,
 * and then hands that dataSet to RelatoriosModulo with the report name. The constructor registers
 * the code-page encodings that the report path relies on.
 */
using MelveLin.Infra.Modulos;
using MelveLin.DTO.Models.Veiculo;
using System.Data;
using MelveLin.Utils;
using AspNetCore.Reporting;
using MelveLin.Geral.Modulos.Cadastro.Usuarios;
using MelveLin.Geral.Modulos;

namespace MelveLin.Veiculo.Modulo
{
    public class RelatorioVeiBolsaVeiculosModulo : BaseModulo
    {
        private const string NOME_RELATORIO = "BolsaVeiculo";
        /// <summary>
        /// Instance state shared by the two methods: PopulaDataSet writes into it and GeraRelatorio
        /// renders from it.
        /// </summary>
        private BolsaVeiculoDS dataSet = new BolsaVeiculoDS();

        public RelatorioVeiBolsaVeiculosModulo()
        {
            //para relatório:
            System.Text.Encoding.RegisterProvider(System.Text.CodePagesEncodingProvider.Instance);
        }

        public byte[] GeraRelatorio(int Revenda,  ConsultaVeiBolsaVeiculoModel model)
        {
            this.PopulaDataSet(Revenda, model);
            // The false argument is passed through to RelatoriosModulo unchanged, and the output
            // is PDF bytes.
            return RelatoriosModulo.GeraRelatorio(NOME_RELATORIO, dataSet, false, RenderType.Pdf);
        }

        /// <summary>
        /// Fills the header (empresa, revenda, user name, trade name) and the vehicle list that
        /// ConsultaListaBolsaVeiculos returns for the same model.
        /// </summary>
        private void PopulaDataSet(int Revenda, ConsultaVeiBolsaVeiculoModel model)
        {
            var cabecalho = new RelatorioVeiBolsaVeiculoCabecalho();
            var usuariosModulo = new UsuariosModulo();
            var tabela = new DataSet();
            cabecalho.Empresa = model.Empresa;
            cabecalho.Revenda = Revenda;

            tabela = usuariosModulo.ObterUsuarioNome();

            var response = new VeiBolsaVeiculoModulo().ConsultaListaBolsaVeiculos(model);

            // Reads NOME from the first row of the first table, so an empty user result throws
            // IndexOutOfRangeException before any insertion.
            cabecalho.Usuario = tabela.Tables[0].Rows[0]["NOME"].ToString();
            cabecalho.NomeFantasia = new GerRevendaModulo().RetornaNomeFantasia(model.Empresa, Revenda);


            GerenciadorDataSet.Insere(this.dataSet.Cabecalho, cabecalho);
            GerenciadorDataSet.Insere(this.dataSet.ListaBolsaVeiculo, response.ToArray());
        }
    }
}
