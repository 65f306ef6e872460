/*
 * Carries the user, password and empresa sent to log in; lowercase names reach JSON unchanged.
 */
namespace MelveLin.DTO.Models.Parcerias
{
    public class AutenticacaoSimovaModel
    {
        public string user { get; set; }
        public string password { get; set; }
        public string empresa { get; set; }
    }
}
