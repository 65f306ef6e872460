/*
 * Carries only MunicipioEntrega as a string.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class FatClienteMunicipioRegiaoModel
    {
        public string MunicipioEntrega { get; set; }
    }
}
