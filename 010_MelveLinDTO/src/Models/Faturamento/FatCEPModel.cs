/*
 * Holds one postal code result: city, numeric Cep, UF, street type, district, street, municipality
 * code and last change date.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class FatCEPModel
    {
        public string Cidade { get; set; }
        /// <summary>
        /// Cep is an int, so leading zeros are not kept in this field.
        /// </summary>
        public int Cep { get; set; }
        public string UF { get; set; }
        public string TipoVia { get; set; }
        public string Bairro { get; set; }
        public string Logradouro { get; set; }
        public int CodMunicipio { get; set; }
        public DateTime DtaUltAlteracao { get; set; }
    }
}
