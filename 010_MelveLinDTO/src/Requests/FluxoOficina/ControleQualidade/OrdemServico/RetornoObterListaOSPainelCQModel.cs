/*
 * Empty type with no members; an instance carries no fields.
 */
namespace MelveLin.DTO.Requests.FluxoOficina.ControleQualidade.OrdemServico
{
    public class RetornoObterListaOSPainelCQModel
    {
    }
}
