/*
 * Contact interest check: whether an interest is required, and an optional interest.
 */
namespace MelveLin.DTO.VO
{
    public class VerificaInteresseContatoModel
    {
        public string InteresseObrigatorio { get; set; }
        public long? Interesse { get; set; }
    }
}
