/*
 * Invoiced-vehicle row: DetalhesDashboard plus optional one-character codes and an optional
 * evaluation number.
 */
namespace MelveLin.Fabrica.Selrozo.Model
{
    public class DashboardVeiculosFaturadosResult : DetalhesDashboard
    {
        public char? Alienacao { get; set; }

        public char? TipoPagto { get; set; }

        public char? ConsorcioVeiculo { get; set; }

        public long? Avaliacao { get; set; }        
    }
}
