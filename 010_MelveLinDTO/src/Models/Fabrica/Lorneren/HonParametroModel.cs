/*
 * Carries one setting per Empresa and Revenda; UtilizaInfovendas is a nullable char, so null means
 * unset.
 */
namespace MelveLin.DTO.Models.Fabrica.Lorneren
{
    public class HonParametroModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public char? UtilizaInfovendas { get; set; }
    }
}
