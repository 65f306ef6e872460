/*
 * Builds the evaluation-sheet PDF report. GeraRelatorio first fills the typed dataset with header
 * data: the name of the first row returned by the user query and the trade name for the given
 * empresa and revenda. It then adds the company's optional and component lists and passes the
 * dataset to the shared renderer under a fixed report name. Optional items are packed three per
 * report row and components two per row. The two query methods also serve as the data source for
 * the packing helpers.
 */
namespace MelveLin.Veiculo.Modulo
{
    using MelveLin.DTO.Models.VeiAvaliacaoOpcionais;
    using MelveLin.DTO.Models.VeiculoAtendimento;
    using MelveLin.DTO.Models.VeiculoCompartilhado;
    using MelveLin.Geral.Modulos;
    using MelveLin.Geral.Modulos.Cadastro.Usuarios;
    using MelveLin.Infra.Modulos;
    using System.Collections.Generic;
    using System.Linq;

    public class RelatorioFichaAvaliacaoModulo : BaseModulo
    {
        private const string NOME_RELATORIO = "FichaAvaliacao";
        /// <summary>
        /// Each query method assigns its SQL text here just before running it.
        /// </summary>
        private string sql = "";
        private FichaAvaliacaoDS dataSet = new FichaAvaliacaoDS();

        public List<VeiOpcionalAvalModel> RetornaListaOpcionalAval(int empresa)
        {
            sql = @"SELECT OPCIONAL_AVAL OpcionalAval
                       FROM VEI_OPCIONAL_AVAL
                      WHERE EMPRESA = :empresa";

            return DbContext.ObterLista<VeiOpcionalAvalModel>(sql, new
            {
                empresa = empresa
            });
                        
        }

        public List<VeiComponenteAvalModel> RetornaListaComponenteAval(int empresa)
        {
            sql = @"SELECT COMPONENTE_AVAL as ComponenteAval
             FROM VEI_COMPONENTE_AVAL
             WHERE EMPRESA = :empresa";

            return DbContext.ObterLista<VeiComponenteAvalModel>(sql, new
            {
                empresa = empresa
            });
                
        }

        /// <summary>
        /// Turns the flat optional list into rows of three columns by grouping on each item's
        /// position.
        /// </summary>
        private List<VeiOpcionalAvalReport> ObterListaOpcionalAval(int empresa)
        {
            var result = RetornaListaOpcionalAval(empresa);
            var Final = new List<VeiOpcionalAvalReport>();
            // Integer division of the index picks the row. With 7 items, indices 0–2, 3–5 and 6
            // form three rows. The last row gets only OpcionalAval1, and ElementAtOrDefault leaves
            // the other two at their default value. An empty list gives no rows.
            foreach (var grupoLinhas in result.Select((value, index) => new { value, index })
                                             .GroupBy(x => x.index/3))
            {
                var itemReport = new VeiOpcionalAvalReport();
                var itensLinha = grupoLinhas.Select(x=>x.value.OpcionalAval).ToList();
                itemReport.OpcionalAval1 = itensLinha.ElementAtOrDefault(0);
                itemReport.OpcionalAval2 = itensLinha.ElementAtOrDefault(1);
                itemReport.OpcionalAval3 = itensLinha.ElementAtOrDefault(2);
                Final.Add(itemReport);
            }

            return Final;
        }

        /// <summary>
        /// Same packing as ObterListaOpcionalAval, but two per row. With 5 items the rows are
        /// {0,1}, {2,3} and {4}, and the last row's ComponenteAval2 stays at its default.
        /// </summary>
        private List<VeiComponenteAvalReport> ObterListaComponenteAval(int empresa)
        {
            var result = RetornaListaComponenteAval(empresa);
            var Final = new List<VeiComponenteAvalReport>();
            foreach (var grupoLinhas in result.Select((value, index) => new { value, index })
                                             .GroupBy(x => x.index/2))
            {
                var itemReport = new VeiComponenteAvalReport();
                var itensLinha = grupoLinhas.Select(x=>x.value.ComponenteAval).ToList();
                itemReport.ComponenteAval1 = itensLinha.ElementAtOrDefault(0);
                itemReport.ComponenteAval2 = itensLinha.ElementAtOrDefault(1);
                Final.Add(itemReport);
            }

            return Final;
        }
        
        public byte[] GeraRelatorio(int Empresa, int Revenda)
        {
            PopulaDataSet(Empresa, Revenda);

            // The false argument and PDF render type are passed unchanged to
            // RelatoriosModulo.GeraRelatorio.
            return RelatoriosModulo.GeraRelatorio(NOME_RELATORIO, dataSet, false, AspNetCore.Reporting.RenderType.Pdf);
        }

        private void PopulaDataSet(int Empresa, int Revenda)
        {
            var dadosIniciais = new FichaAvaliacaoDadosIniciais();
            var modulo = new UsuariosModulo();
            var revendaModulo = new GerRevendaModulo();
            var dataTable = new System.Data.DataSet();

            dataTable = modulo.ObterUsuarioNome();

            // Only the NOME column of the first row of the first table is used for the header.
            dadosIniciais.Usuario = dataTable.Tables[0].Rows[0]["NOME"].ToString();
            dadosIniciais.NomeFantasia = revendaModulo.RetornaNomeFantasia(Empresa, Revenda);

            var listaOpcionalAval = ObterListaOpcionalAval(Empresa);            
            var listaComponenteAval = ObterListaComponenteAval(Empresa);

            // Header data goes in as a single record, while the packed lists go in as arrays of
            // rows.
            dataSet.DadosIniciais.Insere(dadosIniciais);
            dataSet.ListaOpcionalAval.Insere(listaOpcionalAval.ToArray());
            dataSet.ListaComponenteAval.Insere(listaComponenteAval.ToArray());
        }
    }
}
