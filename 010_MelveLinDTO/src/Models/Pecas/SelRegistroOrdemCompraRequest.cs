/*
 * Has the same fields as SelPecAgrupaItensRequestModel, plus a Usuario id and a single-character
 * Tipo. Selecionados is still one string.
 */
namespace MelveLin.DTO.Models.Pecas
{
    public class SelRegistroOrdemCompraRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Usuario { get; set; }
        public char Tipo { get; set; }
        public string Selecionados { get; set; }
    }
}
