/*
 * One result row of the consolidated query, with ids, group, category and item descriptions.
 */
namespace MelveLin.DTO.Models.Oficina.Relatorios.AutoShop
{
    public class AutoShopApoioComprasConsolidadoModel
    {
        public int    Empresa				{ set; get; }
        public int    Revenda				{ set; get; }
        public int    ItemEstoque			{ set; get; }
        public int    Grupo					{ set; get; }
        public string DesGrupo				{ set; get; }
        public int    Categoria				{ set; get; }
        public string ItemEstoquePub		{ set; get; }        
        public string DesItemEstoque		{ set; get; }
        public double QuantidadeDisponivel	{ set; get; }
        /// <summary>
        /// QtdSaida is nullable while QuantidadeDisponivel is not, so a row can exist with no
        /// output quantity.
        /// </summary>
        public double? QtdSaida				{ set; get; }

    }
}
