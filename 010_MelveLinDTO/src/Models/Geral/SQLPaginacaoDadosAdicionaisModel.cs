/*
 * Extra paging data holding only a Filiais string.
 */
namespace MelveLin.DTO.Models.Geral
{
    public class SQLPaginacaoDadosAdicionaisModel
    {
        public string Filiais { get; set; }
    }
}
