/*
 * Pairs origin configuration with the data of a new item to insert.
 */
namespace MelveLin.DTO.Models.Pecas
{
    public class SelecionaNovoItemModel
    {
        public SelPecaPaiConfiguraOrigemModel DadosOrigem { get; set; }
        public SelPecaPaiInsereItemModel DadosItem { get; set; }
    }
}
