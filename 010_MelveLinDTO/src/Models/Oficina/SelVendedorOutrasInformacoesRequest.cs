/*
 * Has the same shape as SelDepartamentoOutrasInformacoesRequest but is a separate type.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class SelVendedorOutrasInformacoesRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string Selecionados { get; set; }
    }
}
