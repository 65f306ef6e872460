/*
 * Adds an int printing-user code to the inherited movement request filters.
 */
namespace MelveLin.DTO.Models.Financeiro
{
    public class MovimentacaoFinanceiraImpRequestModel : MovimentacaoFinanceiraRequestModel
    {
        public int UsuarioImpressao { get; set; }
    }
}
