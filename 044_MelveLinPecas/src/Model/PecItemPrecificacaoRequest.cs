/*
 * Search filter for the pricing screen: Empresa and Revenda, text fields for Marca, Grupo, the
 * public item code and the description, and an optional NotaEntrada.
 */
namespace MelveLin.Pecas.Model
{
    public class PecItemPrecificacaoRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string Marca { get; set; }
        public string Grupo { get; set; }
        public string ItemEstoquePublico { get; set; }
        public string Descricao { get; set; }
        public string? NotaEntrada { get; set; }
    }
}
