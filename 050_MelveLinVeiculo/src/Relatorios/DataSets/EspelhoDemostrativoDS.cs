using MelveLin.DTO.Models.Veiculo;
using MelveLin.Oficina.Modulo;
using System.Data;

namespace MelveLin.Veiculo.Modulo
{
    /// <summary>
    /// Data set of the EspelhoDemostrativo report (RelatorioEspelhoDemostrativoModulo): table
    /// EspelhoDemostrativoModel, with the columns of RelatorioEspelhoDemostrativoModel it is filled from.
    /// </summary>
    public class EspelhoDemostrativoDS : DataSet
    {
        public TabelaRelatorio<RelatorioEspelhoDemostrativoModel> EspelhoDemostrativoModel { get; }

        public EspelhoDemostrativoDS()
        {
            DataSetName = "EspelhoDemostrativoDS";
            EspelhoDemostrativoModel = new TabelaRelatorio<RelatorioEspelhoDemostrativoModel>("EspelhoDemostrativoModel");
            Tables.Add(EspelhoDemostrativoModel);
        }
    }
}
