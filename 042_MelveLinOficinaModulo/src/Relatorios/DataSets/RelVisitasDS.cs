using System.Data;
using MelveLin.DTO.Models.Oficina;
using MelveLin.Oficina.Model;
using MelveLin.DTO.Filtros;

namespace MelveLin.Oficina.Modulo
{
    /// <summary>
    /// Data set of the RelVisitas report (RelVisitasModulo.PopulaDataSet): the visit, the header,
    /// the symptoms, the parts applied and the parts to request, each table with the columns of the
    /// model it is filled from.
    /// </summary>
    public class RelVisitasDS : DataSet
    {
        public TabelaRelatorio<OfiRelatorioVisitaCompletaModel> OfiRelatorioVisita { get; }
        public TabelaRelatorio<RelCabecalhoModel> RelCabecalho { get; }
        public TabelaRelatorio<OfiRelatorioVisitaSintomaModel> OfiRelatorioVisitaSintoma { get; }
        public TabelaRelatorio<OfiRelPecaAplicadaModel> OfiRelPecaAplicada { get; }
        public TabelaRelatorio<OfiRelPecaSolicitarModel> OfiRelPecaSolicitar { get; }

        public RelVisitasDS()
        {
            DataSetName = "RelVisitasDS";
            OfiRelatorioVisita = new TabelaRelatorio<OfiRelatorioVisitaCompletaModel>("OfiRelatorioVisita");
            Tables.Add(OfiRelatorioVisita);
            RelCabecalho = new TabelaRelatorio<RelCabecalhoModel>("RelCabecalho");
            Tables.Add(RelCabecalho);
            OfiRelatorioVisitaSintoma = new TabelaRelatorio<OfiRelatorioVisitaSintomaModel>("OfiRelatorioVisitaSintoma");
            Tables.Add(OfiRelatorioVisitaSintoma);
            OfiRelPecaAplicada = new TabelaRelatorio<OfiRelPecaAplicadaModel>("OfiRelPecaAplicada");
            Tables.Add(OfiRelPecaAplicada);
            OfiRelPecaSolicitar = new TabelaRelatorio<OfiRelPecaSolicitarModel>("OfiRelPecaSolicitar");
            Tables.Add(OfiRelPecaSolicitar);
        }
    }
}
