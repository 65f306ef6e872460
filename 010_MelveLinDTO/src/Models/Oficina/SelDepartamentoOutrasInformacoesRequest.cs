/*
 * Carries two numbers and a Selecionados string whose format the type does not constrain.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class SelDepartamentoOutrasInformacoesRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string Selecionados { get; set; }
    }
}
