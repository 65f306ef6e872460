/*
 * Holds one address lookup result as seven string properties, all null until assigned.
 */
namespace MelveLin.DTO.Models.Faturamento.GetCep
{
    public class Linxcep
    {
        public string tipologradouro { get; set; }
        /// <summary>
        /// Kept as string, so leading zeros in cep and ibge values survive.
        /// </summary>
        public string cep { get; set; }
        public string uf { get; set; }
        public string cidade { get; set; }
        public string logradourooficial { get; set; }
        public string bairro { get; set; }
        public string ibge { get; set; }
    }
}
