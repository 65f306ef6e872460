/*
 * Holds four settable ints: Empresa, Revenda, NroOs and Mecanico, with no behavior.
 */
namespace MelveLin.Oficina.Model
{
    public class MecanicoNroOsAuxModel
    {
        public int Empresa { get; set; }

        public int Revenda { get; set; }

        public int NroOs { get; set; }

        public int Mecanico { get; set; }
    }
}
