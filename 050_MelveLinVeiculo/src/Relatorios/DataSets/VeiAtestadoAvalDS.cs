using MelveLin.DTO.Models.Veiculos;
using MelveLin.Oficina.Modulo;
using System.Data;

namespace MelveLin.Veiculo.Modulo
{
    /// <summary>
    /// Data set of the appraisal certificate report (RelatorioVeiAtestadoAvalModulo): the header
    /// table Cabecalho and the certificate rows ListaAtestadoAval.
    /// </summary>
    public class VeiAtestadoAvalDS : DataSet
    {
        public TabelaRelatorio<RelatorioAtestadoAvalCabecalho> Cabecalho { get; }
        public TabelaRelatorio<VeiAtestadoAvalModel> ListaAtestadoAval { get; }

        public VeiAtestadoAvalDS()
        {
            DataSetName = "VeiAtestadoAvalDS";
            Cabecalho = new TabelaRelatorio<RelatorioAtestadoAvalCabecalho>("Cabecalho");
            Tables.Add(Cabecalho);
            ListaAtestadoAval = new TabelaRelatorio<VeiAtestadoAvalModel>("ListaAtestadoAval");
            Tables.Add(ListaAtestadoAval);
        }
    }
}
