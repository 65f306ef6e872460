/*
 * Pairs origin configuration with the keys of an already selected item: company, revenda, contact
 * as long, request number and entry number.
 */
namespace MelveLin.DTO.Models.Pecas
{
    public class SelecionaItemSelecionadoModel
    {
        public SelPecaPaiConfiguraOrigemModel DadosOrigem { get; set; }
        public DadosItemSelecionadoModel DadosItem { get; set; }

    }

    public class DadosItemSelecionadoModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public long Contato { get; set; }
        public int NroSolicitacao { get; set; }
        public int NroLancamento { get; set; }
    }
}
