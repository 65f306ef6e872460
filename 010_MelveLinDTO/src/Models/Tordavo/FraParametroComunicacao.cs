/*
 * Gathers Empresa, Revenda, Cnpj, MercadoId and the connection settings also found in
 * FraParametroModel: the Azure Functions URL and key, and client id, secret and grant type in a
 * plain and a V1 set.
 */
namespace MelveLin.DTO.Models.Tordavo
{
    public class FraParametroComunicacao
    {
        public string AzureFunctionsKey { get; set; }
        public string Cnpj { get; set; }
        public string ClientId { get; set; }
        public string ClientSecret { get; set; }
        public string ClientIdV1 { get; set; }
        public string ClientSecretV1 { get; set; }
        public string AzureFunctionsUrl { get; set; }
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string GrantType { get; set; }
        /// <summary>
        /// Spelled MercadoId here but Mercadoid in FraParametroModel, so a case-sensitive
        /// name-based copy between the two types will not pair them.
        /// </summary>
        public string MercadoId { get; set; }
        public string GrantTypeV1 { get; set; }
        /// <summary>
        /// Kept as a string, so it has to be parsed before it can be used as a number.
        /// </summary>
        public string PageSizeConsultaApi { get; set; }
    }
}
