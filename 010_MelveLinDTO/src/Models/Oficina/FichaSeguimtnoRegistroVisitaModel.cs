/*
 * Four plain text properties with no validation; AnoFabricacao is held as a string.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class FichaSeguimtnoRegistroVisitaModel
    {
        public string Marca { get; set; }
        public string DesFamilia { get; set; }
        public string Modelo { get; set; }
        public string AnoFabricacao { get; set; }
    }
}
