/*
 * Pairs an int Empresa with a double MultiploVenda, as plain settable data.
 */
namespace MelveLin.Oficina.Model
{
    public class MultiploVendaAuxModel
    {
        public int Empresa { get; set; }

        public double MultiploVenda { get; set; }
    }
}
