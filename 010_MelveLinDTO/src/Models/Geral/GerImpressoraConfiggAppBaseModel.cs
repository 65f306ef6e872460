/*
 * Key subset of the printer configuration: company, dealer and printer string.
 */
namespace MelveLin.DTO.Models.Geral
{
    public class GerImpressoraConfiggAppBaseModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string Impressora { get; set; }
    }
}
