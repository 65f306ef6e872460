/*
 * Pairs a vehicle component code with a grade code, both strings, as listed in
 * AvaliacaoSeminovoRequest.
 */
namespace MelveLin.DTO.Requests.Mobile
{
    public class ComponentesVeiculoRequest
    {
        public string CodigoComponenteVeiculo { get; set; }
        public string CodigoNotaComponenteVeiculo { get; set; }
    }
}
