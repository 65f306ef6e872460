/*
 * Lookup inputs for a model: company and revenda keys, the model, vehicle and color codes, the
 * current ValPacote and the firm-order flag.
 */
namespace MelveLin.DTO.Requests.VeiculoCompartilhado.Proposta
{
    public class ModeloAfterFindRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string Modelo { get; set; }
        public decimal ValPacote { get; set; }
        public string Veiculo { get; set; }
        public string Cor { get; set; }
        public bool PropostaFirmOrder { get; set; }
    }
}
