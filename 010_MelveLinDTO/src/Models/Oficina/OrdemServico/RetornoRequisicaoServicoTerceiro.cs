/*
 * Adds a nullable Error string to everything inherited from OfiRequisicaoServtercModel.
 */
namespace MelveLin.DTO.Models.Oficina.OrdemServico
{
    public class RetornoRequisicaoServicoTerceiro : OfiRequisicaoServtercModel
    {
        public string? Error { get; set; }
    }
}
