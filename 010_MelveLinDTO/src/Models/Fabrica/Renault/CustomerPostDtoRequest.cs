/*
 * Carries a dealer number with a message text, used to post a customer.
 */
namespace MelveLin.DTO.Models.Fabrica.Renault
{
    public class CustomerPostDtoRequest
    {
        public int NumeroDn { get; set; }
        public string AwsMsg { get; set; }
    }
}
