/*
 * Holds a document timestamp, its companion documentDateTimeSpecified flag and the document
 * identification group.
 */
namespace MelveLin.DTO.Models.Fabrica.Braritia
{
    public class customerInformationHeaderDto
    {
        public System.DateTime documentDateTime { get; set; }
        public bool documentDateTimeSpecified { get; set; }
        public documentIdentificationGroupDto documentIdentificationGroup { get; set; }
    }
}
