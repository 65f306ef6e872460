namespace MelveLin.DTO.Exceptions
{
    public class OpenBankingResponse
    {
        public string payload { get; set; }
    }
}
