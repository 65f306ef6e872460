/*
 * Adds the integer QtdOS count to the base consultant fields.
 */
namespace MelveLin.DTO.Models.Parcerias
{
    public class RetornoAtriaQtdOSModel : RetornoAtriaBaseModel
    {
        public int QtdOS { get; set; }
    }
}
