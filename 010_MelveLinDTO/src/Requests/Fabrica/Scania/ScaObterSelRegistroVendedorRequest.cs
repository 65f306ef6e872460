/*
 * Carries an unvalidated Empresa and Revenda pair for this lookup.
 */
namespace MelveLin.DTO.Requests.Fabrica.Scania
{
    public class ScaObterSelRegistroVendedorRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
    }
}
