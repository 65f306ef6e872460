/*
 * Scopes a Selecionados string to one Empresa, with no other filters.
 */
namespace MelveLin.DTO.Models.Veiculos
{
    public class SelRegistroVeiculoDescricaoPadraoRequest
    {
        public int Empresa { get; set; }
        public string Selecionados { get; set; }
    }
}
