/*
 * Holds a municipality code with its name, UF and an int CEP.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class FatCodMunicipioModel
    {
        public int CodMunicipio { get; set; }
        public string Municipio { get; set; }
        public string UF { get; set; }
        public int CEP { get; set; }
    }
}
