/*
 * Holds Empresa and Revenda as strings, unlike their integer forms elsewhere, plus NomeFantasia.
 */
namespace MelveLin.DTO.Models.Geral
{
    public class RevendaBaseModel
    {
        public string Empresa { get; set; }

        public string Revenda { get; set; }

        public string NomeFantasia { get; set; }
    }
}
