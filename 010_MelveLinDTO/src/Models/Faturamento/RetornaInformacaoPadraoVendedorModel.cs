/*
 * Both fields are nullable, so a missing Vendedor or Departamento comes back as null.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class RetornaInformacaoPadraoVendedorModel
    {
        public int? Vendedor { get; set; }
        public int? Departamento { get; set; }
    }
}
