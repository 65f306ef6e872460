/*
 * Request for opening stock by company, dealer, Mes and Ano (both short) and a string ItemEstoque.
 */
namespace MelveLin.DTO.Models.Geral
{
    public class PecEstoqueInicialRequestModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public short Mes { get; set; }
        public short Ano { get; set; }
        public string ItemEstoque { get; set; }
    }
}
