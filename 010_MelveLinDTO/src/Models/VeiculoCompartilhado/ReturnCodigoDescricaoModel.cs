/*
 * Result row with the same shape as ConOpcionalModel: company, model, optional code, public code,
 * description and a double value.
 */
namespace MelveLin.DTO.Models.VeiculoCompartilhado
{
    public class ReturnCodigoDescricaoModel
    {
        public int Empresa { get; set; }
        public string Modelo { get; set; }
        public int Opcional { get; set; }
        public string OpcionalPub { get; set; }
        public string DesOpcional { get; set; }
        public double ValOpcional { get; set; }
    }
}
