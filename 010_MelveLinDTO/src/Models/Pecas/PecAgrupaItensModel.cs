/*
 * Item group of one company and Revenda with its e-commerce fields: title, long description,
 * integration flag as a string, freight value and last e-commerce change date.
 */
namespace MelveLin.DTO.Models.Pecas
{
    public class PecAgrupaItensModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Id { get; set; }
        public DateTime DtaAlterCommerce { get; set; }
        public int Codigo { get; set; }
        public string DescTituloEcommerce { get; set; }
        public string DescrLongaEcommerce { get; set; }
        public string IntegraEcommerce { get; set; }
        public string Nome { get; set; }
        public decimal ValFreteEcommerce { get; set; }
    }
}
