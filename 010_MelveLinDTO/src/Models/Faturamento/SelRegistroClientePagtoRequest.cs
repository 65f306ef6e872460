/*
 * A Selecionados string with two bool switches, MultiplaEscolha and MostrarTodas, both false by
 * default.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class SelRegistroClientePagtoRequest
    {
        public bool MultiplaEscolha { get; set; }
        public string Selecionados { get; set; }
        public bool MostrarTodas { get; set; }
    }
}
