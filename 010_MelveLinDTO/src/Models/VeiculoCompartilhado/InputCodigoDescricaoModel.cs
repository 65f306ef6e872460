/*
 * Input keyed by company and Revenda, with an optional proposal number held as long and a chassis
 * string.
 */
namespace MelveLin.DTO.Models.VeiculoCompartilhado
{
    public class InputCodigoDescricaoModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public long? Proposta { get; set; }
        public string Chassi { get; set; }
    }
}
