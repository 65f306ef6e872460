/*
 * Holds a client's city and municipality code with IsentarIss as a bool, unlike
 * FatClienteMunicipioModel's nullable char.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class FatClienteMunicipioCidadeModel
    {
        public string Cidade { get; set; }
        public int Cliente { get; set; }
        public int CodMunicipio { get; set; }
        public bool IsentarIss { get; set; }
    }
}
