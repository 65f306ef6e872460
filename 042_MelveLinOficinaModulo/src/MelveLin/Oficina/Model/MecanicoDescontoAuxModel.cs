/*
 * Pairs the int keys Empresa, Revenda and Mecanico with a double ValDesconto, and holds data only.
 */
namespace MelveLin.Oficina.Model
{
    public class MecanicoDescontoAuxModel
    {
        public int Empresa { get; set; }

        public int Revenda { get; set; }

        public int Mecanico { get; set; }

        public double ValDesconto { get; set; }
    }
}
