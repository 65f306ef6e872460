/*
 * Pairs two string values, Cnpj and NumeroDn, into one result object.
 */
namespace MelveLin.DTO.Models.Fabrica.Drabetix
{
    public class ObterParametroIntegracaoResult
    {
        public string Cnpj { get; set; }
        public string NumeroDn { get; set; }
    }
}
