/*
 * Compact proposal header: keys, contact, situation, vehicle and firm-order flag.
 */
namespace MelveLin.DTO.Models.VeiculoCompartilhado
{
    public class DadosPropostaModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        /// <summary>
        /// Contato is an int here but a long in DadosManutencaoPropostaModel.
        /// </summary>
        public int Contato { get; set; }
        public int Proposta { get; set; }
        public string Situacao { get; set; }
        public string Veiculo { get; set; }
        public string FirmOrder { get; set; }
    }
}
