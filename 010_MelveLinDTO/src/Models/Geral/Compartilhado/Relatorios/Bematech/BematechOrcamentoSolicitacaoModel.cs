/*
 * Declares an empty class; instances serialize as an empty object.
 */
namespace MelveLin.DTO.Models.Geral.Compartilhado.Relatorios.Bematech
{
    public class BematechOrcamentoSolicitacaoModel
    {
    }
}
