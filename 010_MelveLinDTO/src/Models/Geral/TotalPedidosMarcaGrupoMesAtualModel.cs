/*
 * Pairs the decimal totals ValorPedidos and ValorMinimoCompras with the Marca and Grupo strings
 * they belong to.
 */
namespace MelveLin.DTO.Models.Geral
{
    public class TotalPedidosMarcaGrupoMesAtualModel
    {
        public decimal ValorPedidos { get; set; }
        public string Marca { get; set; }
        public string Grupo { get; set; }
        public decimal ValorMinimoCompras { get; set; }
    }
}
