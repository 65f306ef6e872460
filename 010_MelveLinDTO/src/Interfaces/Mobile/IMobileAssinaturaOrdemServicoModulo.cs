/*
 * Declares one deletion keyed by company, branch and contact number.
 */
namespace MelveLin.DTO.Interfaces.Mobile
{
    public interface IMobileAssinaturaOrdemServicoModulo
    {
        void Deleta(int pEmpresa, int pRevenda, long pContato);
    }
}
