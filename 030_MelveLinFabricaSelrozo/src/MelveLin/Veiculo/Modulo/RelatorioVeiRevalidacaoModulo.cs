/*
 * Builds a PDF report of revalidation parameters. PopulaDataSet fills the typed dataset with one
 * header row (company, dealer, current user's name, trade name) and the matching revalidation
 * list, and GeraRelatorio then hands that dataset to the shared report generator. The dataset is
 * an instance field, created once for each module instance.
 */
using System.Collections.Generic;
using System.Linq;
using MelveLin.Fabrica.Selrozo.Modulos;
using MelveLin.DTO.Models.Fabrica.Selrozo;
using System.Data;
using MelveLin.Geral.Modulos.Cadastro.Usuarios;
using AspNetCore.Reporting;
using MelveLin.Infra.Modulos;
using MelveLin.Geral.Modulos;

namespace MelveLin.Veiculo.Modulo
{
    public class RelatorioVeiRevalidacaoModulo : BaseModulo
    {
        private const string NOME_RELATORIO = "VeiRevalidacao";
        private VeiRevalidacaoDS dataSet = new VeiRevalidacaoDS();
        public byte[] GeraRelatorio(ConsultaToyParametroRevalidacaoModel request)
        {
            // The dataset has to be filled before rendering, because the generator reads it as it
            // stands.
            PopulaDataSet(request);
            return RelatoriosModulo.GeraRelatorio(NOME_RELATORIO, dataSet, false, tipoArquivo: RenderType.Pdf);
        }

        private void PopulaDataSet(ConsultaToyParametroRevalidacaoModel request)
        {
            var cabecalho = new CabecalhoRelatorioRevalidacao();
            UsuariosModulo usuariosModulo = new UsuariosModulo();
            DataSet usuario = new DataSet();

            cabecalho.Empresa = request.Empresa;
            cabecalho.Revenda = request.Revenda;
            usuario = usuariosModulo.ObterUsuarioNome();
            // Reads NOME from the first row of the first returned table, so an empty user result
            // throws here rather than producing a blank header.
            cabecalho.Usuario = usuario.Tables[0].Rows[0]["NOME"].ToString();
            cabecalho.NomeFantasia = new GerRevendaModulo().RetornaNomeFantasia(request.Empresa, request.Revenda);

            List<ToyParametroRevalidacaoModel> listaRevalidacao = new ToyParametroRevalidacaoModulo().ObterListaToyParametroRevalidacao(request,null);

            // The header is inserted as a single object and the revalidation list as an array of
            // rows.
            GerenciadorDataSet.Insere(dataSet.Cabecalho, cabecalho);
            GerenciadorDataSet.Insere(dataSet.ListaRevalidacao, listaRevalidacao.ToArray());
        }
    }
}
