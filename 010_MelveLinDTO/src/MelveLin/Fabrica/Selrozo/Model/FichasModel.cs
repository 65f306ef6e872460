/*
 * Record-list dashboard request filtered by Empresa, Revenda, Consultor, Interesse and Familia;
 * each result row extends DetalhesDashboard with a temperature text.
 */
namespace MelveLin.Fabrica.Selrozo.Model
{
    public class DashboardFichasRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Consultor { get; set; }
        public int Interesse { get; set; }
        public int Familia { get; set; }
    }

    public class DashboardFichasResult : DetalhesDashboard
    {        
        public string Temperatura { get; set; }
    }
}
