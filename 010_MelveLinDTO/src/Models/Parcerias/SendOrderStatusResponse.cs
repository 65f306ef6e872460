/*
 * Reply to a status send: only a header with status and return description.
 */
namespace MelveLin.DTO.Models.Parcerias
{
    public class SendOrderStatusResponse
    {
        public SendOrderHeaderResponse Header { get; set; }
    }

    public class SendOrderHeaderResponse
    {
        public string Status { get; set; }
        public string ReturnCodeDescription { get; set; }
    }
}
