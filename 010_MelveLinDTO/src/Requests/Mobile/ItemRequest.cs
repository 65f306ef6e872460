/*
 * Describes a line item by code, description and type; unit price, quantity and total are strings,
 * so no arithmetic between them happens here.
 */
namespace MelveLin.DTO.Requests.Mobile
{
    public class ItemRequest
    {
        public string CodigoItem { get; set; }
        public string DescricaoItem { get; set; }
        public string TipoItem { get; set; }
        public int NroLancamento { get; set; }
        public string ValorUnitario { get; set; }
        public string QuantidadeItem { get; set; }
        public string TotalItem { get; set; }
        public int Situacao { get; set; }
        /// <summary>
        /// Despite its name, this property is a bool.
        /// </summary>
        public bool CodigoTipoPublico { get; set; }
        public string CodigoPecaPublico { get; set; }
        public string CodigoServicoPublico { get; set; }
    }
}
