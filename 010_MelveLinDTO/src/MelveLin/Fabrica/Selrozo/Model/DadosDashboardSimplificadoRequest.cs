/*
 * Reduced dashboard filter by Empresa and Revenda, with Familia passed as text.
 */
namespace MelveLin.Fabrica.Selrozo.Model
{
    public class DadosDashboardSimplificadoRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string Familia { get; set; }
    }
}
