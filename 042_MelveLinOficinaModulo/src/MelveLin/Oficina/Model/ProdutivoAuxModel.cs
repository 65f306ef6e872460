/*
 * Pairs an Empresa and Revenda with a string Produtivo, as plain data.
 */
namespace MelveLin.Oficina.Model
{
    public class ProdutivoAuxModel
    {
        public int Empresa { get; set; }

        public int Revenda { get; set; }

        public string Produtivo { get; set; }
    }
}
