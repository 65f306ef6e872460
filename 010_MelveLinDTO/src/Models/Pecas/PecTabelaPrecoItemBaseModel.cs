/*
 * Key of an item within a price table.
 */
namespace MelveLin.DTO.Models.Pecas
{
    public class PecTabelaPrecoItemBaseModel
    {
        public int Empresa { get; set; }
        public int Tabela { get; set; }
        public int ItemEstoque { get; set; }
    }
}
