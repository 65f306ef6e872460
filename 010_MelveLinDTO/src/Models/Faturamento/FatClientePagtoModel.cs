/*
 * Adds the PreLiberada string to the identifying payment fields of its base.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class FatClientePagtoModel : FatClientePagtoBaseModel
    {
        public string PreLiberada { get; set; }
    }
}
