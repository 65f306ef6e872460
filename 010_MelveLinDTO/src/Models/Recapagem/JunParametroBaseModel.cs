/*
 * Empresa and Revenda, which identify a JunParametro record.
 */
namespace MelveLin.DTO.Models.Recapagem
{
    public class JunParametroBaseModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
    }
}
