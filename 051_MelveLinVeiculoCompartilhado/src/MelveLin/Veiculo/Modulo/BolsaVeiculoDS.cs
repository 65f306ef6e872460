using MelveLin.DTO.Models.Veiculo;
using MelveLin.Oficina.Modulo;
using System.Data;

namespace MelveLin.Veiculo.Modulo
{
    /// <summary>
    /// Data set of the vehicle exchange report (RelatorioVeiBolsaVeiculosModulo): the header and the
    /// listed vehicles, each with the columns of its model.
    /// </summary>
    public class BolsaVeiculoDS : DataSet
    {
        public TabelaRelatorio<RelatorioVeiBolsaVeiculoCabecalho> Cabecalho { get; }
        public TabelaRelatorio<ConsultaBolsaVeiculosResponse> ListaBolsaVeiculo { get; }

        public BolsaVeiculoDS()
        {
            DataSetName = "BolsaVeiculoDS";
            Cabecalho = new TabelaRelatorio<RelatorioVeiBolsaVeiculoCabecalho>("Cabecalho");
            Tables.Add(Cabecalho);
            ListaBolsaVeiculo = new TabelaRelatorio<ConsultaBolsaVeiculosResponse>("ListaBolsaVeiculo");
            Tables.Add(ListaBolsaVeiculo);
        }
    }
}
