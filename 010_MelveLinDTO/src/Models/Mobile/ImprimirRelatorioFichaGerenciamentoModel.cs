/*
 * Declares a class without members, so an instance carries no data.
 */
namespace MelveLin.DTO.Models.Mobile
{
    public class ImprimirRelatorioFichaGerenciamentoModel
    {
    }
}
