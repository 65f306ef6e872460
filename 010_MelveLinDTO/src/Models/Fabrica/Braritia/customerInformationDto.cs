/*
 * Wraps the header of one customer entry in the sync response.
 */
namespace MelveLin.DTO.Models.Fabrica.Braritia
{
    public class customerInformationDto
    {
        public customerInformationHeaderDto customerInformationHeader { get; set; }
    }
}
