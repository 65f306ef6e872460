/*
 * Adds e-commerce settings to the base item key. All three are nullable, so an omitted value can
 * be told apart from zero.
 */
namespace MelveLin.DTO.Models.Pecas
{
    public class PecItemRevendaDetalhesCommerceItemRequest : PecItemRevendaBaseModel
    {
        public char? IntegraEcommerce { get; set; }

        public int? AgrupoItem { get; set; }

        public double? ValFreteEcommerce { get; set; }        
    }
}
