/*
 * Holds the single string id read from an account-creation response.
 */
namespace MelveLin.DTO.Models.Financeiro
{
    public class CriacaoContaResponse
    {
        public string id { get; set; }
    }
}
