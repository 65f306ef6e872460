using MelveLin.DTO.Models.VeiculoCompartilhado;
using System.Data;

namespace MelveLin.Veiculo.Modulo
{
    /// <summary>
    /// Data set of the appraisal form report (RelatorioFichaAvaliacaoModulo): the header data and the
    /// lists of optionals and components to appraise, each with the columns of its model.
    /// </summary>
    public class FichaAvaliacaoDS : DataSet
    {
        public TabelaDataSet<FichaAvaliacaoDadosIniciais> DadosIniciais { get; }
        public TabelaDataSet<VeiOpcionalAvalReport> ListaOpcionalAval { get; }
        public TabelaDataSet<VeiComponenteAvalReport> ListaComponenteAval { get; }

        public FichaAvaliacaoDS()
        {
            DataSetName = "FichaAvaliacaoDS";
            DadosIniciais = new TabelaDataSet<FichaAvaliacaoDadosIniciais>("DadosIniciais");
            Tables.Add(DadosIniciais);
            ListaOpcionalAval = new TabelaDataSet<VeiOpcionalAvalReport>("ListaOpcionalAval");
            Tables.Add(ListaOpcionalAval);
            ListaComponenteAval = new TabelaDataSet<VeiComponenteAvalReport>("ListaComponenteAval");
            Tables.Add(ListaComponenteAval);
        }
    }
}
