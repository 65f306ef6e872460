/*
 * Pairs an Empresa and Revenda with a string NovaGarantia, which is null until set.
 */
namespace MelveLin.Oficina.Model
{
    public class NovaGarantiaAuxModel
    {
        public int Empresa { get; set; }

        public int Revenda { get; set; }

        public string NovaGarantia { get; set; }
    }
}
