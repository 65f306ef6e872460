namespace MelveLin.DTO.Models.Tordavo
{
    /// <summary>
    /// Stock item (PEC_ITEM_ESTOQUE) of a brand, with its catalogue link id when it has one.
    /// </summary>
    public class ItemPorMarca
    {
        public int Empresa { get; set; }
        public int ItemEstoque { get; set; }
        public string ItemEstoquePub { get; set; }
        public string CodEanGtin { get; set; }
        public long? IdFraItemEstoque { get; set; }
        public string CodigoReferenciaFabrica { get; set; }
    }
}
