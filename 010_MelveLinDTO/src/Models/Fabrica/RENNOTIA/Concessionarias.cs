/*
 * Carries one Id string and nothing else.
 */
namespace MelveLin.DTO.Models.Fabrica.RENNOTIA
{
    public class Concessionarias
    {
        public string Id { get; set; }
    }
}
