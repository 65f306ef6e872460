/*
 * Carries a company id, a stock item key and a one-character integration flag.
 */
namespace MelveLin.DTO.Model
{
    public class AtualizaIntegracaoEcommerceModel
    {
        public int IdEmpresa { get; set; }

        public string IdItemEstoquePub { get; set; }

        public char IntegraEcommerce { get; set; }
    }
}
