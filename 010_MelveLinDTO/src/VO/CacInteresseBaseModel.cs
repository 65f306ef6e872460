/*
 * Base class holding a single long interest code.
 */
namespace MelveLin.DTO.VO
{
    public class CacInteresseBaseModel
    {
        public long Interesse { get; set; }
    }
}
