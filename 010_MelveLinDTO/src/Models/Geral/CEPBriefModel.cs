/*
 * Short postal address: neighborhood, code, city, street and street type, all strings, so a code
 * with leading zeros keeps them.
 */
namespace MelveLin.DTO.Models.Geral
{
    public class CEPBriefModel
    {
        public string Bairro { get; set; }
        public string Cep { get; set; }
        public string Cidade { get; set; }
        public string Logradouro { get; set; }
        public string TipoVia { get; set; }
    }
}
