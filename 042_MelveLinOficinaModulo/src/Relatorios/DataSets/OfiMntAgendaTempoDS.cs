using System.Data;

namespace MelveLin.Oficina.Modulo
{
    /// <summary>
    /// Data set of the time-slot agenda report (RelatiorioOfiMntAgendaTempoModulo): tables AgendaOficina, DadosGerais, each with the columns of
    /// the model it is filled from.
    /// </summary>
    public class OfiMntAgendaTempoDS : DataSet
    {
        public TabelaRelatorio<MelveLin.DTO.Models.Pecas.OfiMntAgendaTempoModel> AgendaOficina { get; }
        public TabelaRelatorio<MelveLin.DTO.Models.Pecas.RelatorioDadosGeralModel> DadosGerais { get; }

        public OfiMntAgendaTempoDS()
        {
            DataSetName = "OfiMntAgendaTempoDS";
            AgendaOficina = new TabelaRelatorio<MelveLin.DTO.Models.Pecas.OfiMntAgendaTempoModel>("AgendaOficina");
            Tables.Add(AgendaOficina);
            DadosGerais = new TabelaRelatorio<MelveLin.DTO.Models.Pecas.RelatorioDadosGeralModel>("DadosGerais");
            Tables.Add(DadosGerais);
        }
    }
}
