/*
 * Key of a basenotelt row, made of the integers Empresa and Ltnote.
 */
namespace MelveLin.DTO.Models.Fabrica.GM
{
    public class GmcGsaBasenoteltBaseModel
    {
        public int Empresa { get; set; }
        public int Ltnote { get; set; }
    }
}
