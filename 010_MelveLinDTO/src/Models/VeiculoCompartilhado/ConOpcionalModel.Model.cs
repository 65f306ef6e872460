/*
 * Plain data holder for an optional item of a model within a company, with a public code, a
 * description and a value held as double.
 */
namespace MelveLin.DTO.Models.VeiculoCompartilhado
{
    public class ConOpcionalModel
    {
        public int Empresa { get; set; }
        public string Modelo { get; set; }
        public int Opcional { get; set; }
        public string OpcionalPub { get; set; }
        public string DesOpcional { get; set; }
        public double ValOpcional { get; set; }
    }
}
