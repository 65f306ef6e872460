namespace MelveLin.DTO.Models.Pecas
{
    /// <summary>
    /// The sale discount limit of an item, from its discount group (PEC_GRUPO_DESCONTO.PCT_DESCONTO_VENDA) or its
    /// economic lot (PEC_LOTE_ECONOMICO.DESCONTO_MAXIMO).
    /// </summary>
    public class PecPrecosAuxiliar
    {
        public double PercentualDescontoVenda { get; set; }
    }
}
