namespace MelveLin.DTO.Models.Fabrica.Braritia
{
    public class getSyncCustomersResponseDto
    {
        public string customers { get; set; }
    }
}
