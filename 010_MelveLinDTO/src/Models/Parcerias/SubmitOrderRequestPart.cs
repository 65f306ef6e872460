/*
 * Describes one part line: part number, line identifiers, three free attributes, description,
 * quantity and prices as strings. ReturningCore is the only field that is not a string.
 */
namespace MelveLin.DTO.Models.Parcerias
{
    public class SubmitOrderRequestPart
    {
        public string PartNumber { get; set; }
        public string LineId { get; set; }
        public string Attribute2 { get; set; }
        public string Attribute3 { get; set; }
        public string Attribute1 { get; set; }
        public string LineNo { get; set; }
        public string PartDescription { get; set; }
        public string PartQuantity { get; set; }
        public string UnitNetPrice { get; set; }
        public string TotalPrice { get; set; }
        public string LineFutureDate { get; set; }
        public bool ReturningCore { get; set; }
        
    }
}
