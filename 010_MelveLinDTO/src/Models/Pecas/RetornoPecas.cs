namespace MelveLin.DTO.Models.Pecas
{
    /// <summary>
    /// A part on an invoice (FAT_MOVIMENTO_ITEM) with its catalogue data (PEC_ITEM_ESTOQUE) and
    /// its shelf location at the dealer (PEC_ITEM_REVENDA), for shelf labels.
    /// </summary>
    public class RetornoPecas
    {
        public decimal Quantidade { get; set; }
        public int ItemEstoque { get; set; }
        public string ItemEstoquePub { get; set; }
        public string DesItemEstoque { get; set; }
        public decimal? PrecoPublicoAtual { get; set; }
        public string ItemEdicao { get; set; }
        public string Zona { get; set; }
        public string Rua { get; set; }
        public string Estante { get; set; }
        public string Prateleira { get; set; }
        public string Numero { get; set; }
        public decimal? QtdEmbalagem { get; set; }
    }
}
