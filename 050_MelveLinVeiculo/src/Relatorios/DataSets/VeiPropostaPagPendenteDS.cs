using MelveLin.DTO.Models.Veiculo.Atendimento;
using MelveLin.Oficina.Modulo;
using System.Data;

namespace MelveLin.Veiculo.Modulo
{
    /// <summary>
    /// Data set of the pending proposal payments report (RelatorioVeiPropostaPagPendenteModulo): the
    /// general data and the pending payments, each with the columns of its model.
    /// </summary>
    public class VeiPropostaPagPendenteDS : DataSet
    {
        public TabelaRelatorio<VeiRelatorioPropostaPagPendenteDadosGeralModel> DadosGeral { get; }
        public TabelaRelatorio<VeiPropostaPagPendenteRelatorioModel> PropostaPagPendente { get; }

        public VeiPropostaPagPendenteDS()
        {
            DataSetName = "VeiPropostaPagPendenteDS";
            DadosGeral = new TabelaRelatorio<VeiRelatorioPropostaPagPendenteDadosGeralModel>("DadosGeral");
            Tables.Add(DadosGeral);
            PropostaPagPendente = new TabelaRelatorio<VeiPropostaPagPendenteRelatorioModel>("PropostaPagPendente");
            Tables.Add(PropostaPagPendente);
        }
    }
}
