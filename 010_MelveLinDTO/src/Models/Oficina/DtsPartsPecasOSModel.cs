/*
 * Declares two plain data holders with no logic. The first is a parts line with unit value,
 * quantity and discount as decimals and an optional stock item; the second holds an optional
 * percentage, contact and order number.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class DtsConPecasOSModel
    {
        public string TipoServicoOs { get; set; }
        public string ItemEstoquePub { get; set; }
        public decimal ValUnitario { get; set; }
        public decimal Quantidade { get; set; }
        public decimal ValDesconto { get; set; }
        public int? ItemEstoque { get; set; }
    }

    public class DtsOrdemServico
    {
        public int? PerRentabilidadePecas { get; set; }
        public long? Contato { get; set; }
        public int? NroOs { get; set; }
    }
}
