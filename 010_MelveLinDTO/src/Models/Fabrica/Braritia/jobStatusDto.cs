/*
 * Pairs a djcId with its statusCode, and both are held as text.
 */
namespace MelveLin.DTO.Models.Fabrica.Braritia
{
    public class jobStatusDto
    {
        public string djcId { get; set; }
        public string statusCode { get; set; }
    }
}
