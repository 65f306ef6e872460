/*
 * Key of a price table: company and table number.
 */
namespace MelveLin.DTO.Models.Pecas
{
    public class PecTabelaPrecoBaseModel
    {
        public int Empresa { get; set; }
        public int Tabela { get; set; }
    }
}
