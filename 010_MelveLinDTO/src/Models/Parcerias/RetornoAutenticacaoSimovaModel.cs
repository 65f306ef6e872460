/*
 * Authentication reply carrying the token and user, plus the inherited type, which defaults to
 * "success", and msg.
 */
namespace MelveLin.DTO.Models.Parcerias
{
    public class RetornoAutenticacaoSimovaModel : RetornoSimovaModel
    {
        public string token { get; set; }
        public string user { get; set; }
    }
}
