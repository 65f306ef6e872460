/*
 * Produces the daily workshop map report as bytes. PopulaDataSet first loads a single header
 * object and the sorted detail rows into this instance's dataset, and then RelatoriosModulo
 * renders that dataset under a fixed report name. The dataset has to be filled before rendering,
 * which is why GeraRelatorio calls PopulaDataSet first.
 */
using MelveLin.DTO.Models.Fabrica.RENNOTIA;
using MelveLin.Geral.Modulos;
using MelveLin.Geral.Modulos.Cadastro.Usuarios;
using MelveLin.Infra.Modulos;

namespace MelveLin.Application.Fabrica.RENNOTIA
{
    public class RelatorioRennotiaRelMdoModulo : BaseModulo

    {
        /// <summary>
        /// Identifies which report RelatoriosModulo renders from the dataset.
        /// </summary>
        private const string NOME_RELATORIO = "RennotiaRelMdo";

        private readonly RennotiaRelMdoDS dataSet = new();


        public byte[] GeraRelatorio(RennotiaRelMdoParametrosModel parametros)
        {
            PopulaDataSet(parametros);
            
            return RelatoriosModulo.GeraRelatorio(NOME_RELATORIO, dataSet);
        }

        private void PopulaDataSet(RennotiaRelMdoParametrosModel parametros)
        {

            DadosCabecalhoRelatorioRennotiaRelMdoModel ADadosCabecalho = new DadosCabecalhoRelatorioRennotiaRelMdoModel();

            // Fantasy name and legal name each come from a separate GerRevendaModulo lookup keyed
            // by Empresa and Revenda.
            ADadosCabecalho.NomeEmpresa = new GerRevendaModulo().RetornaNomeFantasia(parametros.Empresa, parametros.Revenda);
            ADadosCabecalho.RazaoSocial = new GerRevendaModulo().RetornaRazaoSocial(parametros.Empresa, parametros.Revenda);
            ADadosCabecalho.Titulo = "Relatório - Mapa Diário da Oficina";
            // Both period bounds use the day/month/year pattern.
            ADadosCabecalho.TituloPeriodo = "Relatório - Mapa Diário da Oficina  de " + parametros.PeriodoEmissaoNotaFiscalInicial.ToString("dd/MM/yyyy") + " a " + parametros.PeriodoEmissaoNotaFiscalFinal.ToString("dd/MM/yyyy");
            ADadosCabecalho.Usuario = UsuariosModulo.BuscaNomeDoUsuario(parametros.Usuario);
        
            var resultado = new RennotiaRelMdoModulo().GeraDadosRelMdo(parametros);
            // Rows are grouped by TipoServico, then by TipoRegistro within each service type, then
            // ordered by Ordem.
            resultado = resultado.OrderBy(x => x.TipoServico).ThenBy(x => x.TipoRegistro).ThenBy(x => x.Ordem).ToList();
            // Detail rows go into DadosConsulta and the header object into DadosGerais.
            GerenciadorDataSet.Insere(dataSet.DadosConsulta, resultado.ToArray());
            GerenciadorDataSet.Insere(dataSet.DadosGerais, ADadosCabecalho);
        }
    }
}
