/*
 * Holds just an Empresa and Revenda pair of integers.
 */
namespace MelveLin.DTO.Models.Fabrica.Ford
{
    public class ForParametroBaseModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
    }
}
