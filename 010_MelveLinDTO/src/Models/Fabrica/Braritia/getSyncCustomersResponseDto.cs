/*
 * Carries the array of customer entries returned by the customer sync.
 */
namespace MelveLin.DTO.Models.Fabrica.Braritia
{
    public class getSyncCustomersResponseDto
    {
        public customerInformationDto[] customers { get; set; }
    }
}
