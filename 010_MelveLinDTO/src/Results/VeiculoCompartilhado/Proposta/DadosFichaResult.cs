/*
 * Holds the numeric ids Empresa, Revenda, Proposta, Contato and Ficha, with no logic.
 */
namespace MelveLin.DTO.Results.VeiculoCompartilhado.Proposta
{
    public class DadosFichaResult
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public long Proposta { get; set; }
        public long Contato { get; set; }
        public long Ficha { get; set; }
    }
}
