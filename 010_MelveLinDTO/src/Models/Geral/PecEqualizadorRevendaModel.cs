/*
 * One Quantidade for a stock item, tagged with company, dealer and RevendaEqualizada;
 * PecEqualizadorResult lists these in QtdRevenda.
 */
namespace MelveLin.DTO.Models.Geral
{
    public class PecEqualizadorRevendaModel
    {
        public int ItemEstoque { get; set; }
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int RevendaEqualizada { get; set; }
        public int Quantidade { get; set; }
    }
}
