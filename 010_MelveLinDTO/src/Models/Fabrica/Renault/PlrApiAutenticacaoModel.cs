/*
 * Pairs a user name and a password as plain strings, null until assigned.
 */
namespace MelveLin.DTO.Models.Fabrica.Renault
{
    public class PlrApiAutenticacaoModel
    {
        public string User { get; set; }
        public string Password { get; set; }
    }
}
