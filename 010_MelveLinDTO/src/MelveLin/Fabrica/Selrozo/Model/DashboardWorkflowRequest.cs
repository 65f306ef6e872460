/*
 * Workflow dashboard request filtered by Empresa, Revenda, Consultor, Interesse and HorasSelecao;
 * each result row adds a temperature text and optional activity id to DetalhesDashboard.
 */
namespace MelveLin.Fabrica.Selrozo.Model
{
    public class DashboardWorkflowRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Consultor { get; set; }
        public int Interesse { get; set; }
        public int HorasSelecao { get; set; }
    }

    public class DashboardWorkflowResult : DetalhesDashboard
    {
        public string Temperatura { get; set; }
        public int? IdAtividade { get; set; }
    }
}
