/*
 * Wraps the log text to save in a single string property.
 */
namespace MelveLin.DTO.Models.Fabrica.VW
{
    public class SalvaLogRequest
    {
        public string LogParaSalvar { get; set; }
    }

}
