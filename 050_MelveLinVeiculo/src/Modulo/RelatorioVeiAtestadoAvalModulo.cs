/*
 * Builds the vehicle appraisal certificate report as a PDF for a company and dealership.
 * PopulaDataSet assembles a header from the parameters, the user name returned by ObterUsuarioNome
 * and the trade name. It then fetches the certificate list for the company and inserts the header
 * and the list into the data set that GerarRelatorioAtestadoAval renders.
 */
using AspNetCore.Reporting;
using MelveLin.DTO.Models.Veiculos;
using MelveLin.Geral.Modulos;
using MelveLin.Geral.Modulos.Cadastro.Usuarios;
using MelveLin.Infra.Modulos;
using MelveLin.Veiculos.Modulos;
using System.Data;

namespace MelveLin.Veiculo.Modulo
{
    public class RelatorioVeiAtestadoAvalModulo
    {
        private VeiAtestadoAvalDS dataSet = new VeiAtestadoAvalDS();

        private const string NOME_RELATORIO = "VeiAtestadoAval";

        public byte[] GerarRelatorioAtestadoAval(int Empresa, int Revenda)
        {
            PopulaDataSet(Empresa, Revenda);
            return RelatoriosModulo.GeraRelatorio(NOME_RELATORIO, dataSet, false, RenderType.PDF);
        }

        private void PopulaDataSet(int Empresa, int Revenda)
        {
            RelatorioAtestadoAvalCabecalho cabecalho = new RelatorioAtestadoAvalCabecalho();
            UsuariosModulo modulo = new UsuariosModulo();
            DataSet usuario = new DataSet();
            cabecalho.Empresa = Empresa;
            cabecalho.Revenda = Revenda;
            usuario = modulo.ObterUsuarioNome();
            // Reads the NOME column from the first row of the first table. An empty result throws
            // IndexOutOfRangeException, and a database null becomes an empty string.
            cabecalho.Usuario = usuario.Tables[0].Rows[0]["NOME"].ToString();
            cabecalho.NomeFantasia = new GerRevendaModulo().RetornaNomeFantasia(Empresa, Revenda);

            List<VeiAtestadoAvalModel> listaDadosAtestadoAval = new VeiAtestadoAvalModulo().ObterListaVeiAtestadoAval(cabecalho.Empresa, null);
            GerenciadorDataSet.Insere(dataSet.Cabecalho, cabecalho);
            GerenciadorDataSet.Insere(dataSet.ListaAtestadoAval, listaDadosAtestadoAval.ToArray());
        }

    }
}
