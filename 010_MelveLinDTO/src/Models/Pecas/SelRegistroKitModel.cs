/*
 * Adds a Tipo string to the base company-and-selection input.
 */
namespace MelveLin.DTO.Models.Pecas
{
    public class SelRegistroKitModel : SelRegistroBaseModel
    {
        public string Tipo { get; set; }
    }
}
