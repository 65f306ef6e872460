/*
 * Declares an empty filter class; it carries no criteria.
 */
namespace MelveLin.DTO.Models.Geral.Compartilhado
{
    public class SelRegistroConsultorFiltroModel
    {
    }
}
