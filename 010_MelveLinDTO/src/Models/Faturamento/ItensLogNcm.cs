/*
 * Three strings per row, ItemEstoquePub, DesItemEstoque and Ocorrencia, all null until assigned.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class ItensLogNcm
    {
        public string ItemEstoquePub { get; set; }
        public string DesItemEstoque { get; set; }
        public string Ocorrencia { get; set; }
    }
}
