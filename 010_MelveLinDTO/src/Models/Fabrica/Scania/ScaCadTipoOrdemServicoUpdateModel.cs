/*
 * Builds an update record that carries both the new values and the original key, so the row can be
 * found by its old IdTipoOrdemServico even when the key itself changes.
 */
namespace MelveLin.DTO.Models.Fabrica.Scania
{
    public class ScaCadTipoOrdemServicoUpdateModel : ScaCadTipoOrdemServicoModel
    {
        public int OriginalIdTipoOrdemServico { get; set; }

        /// <summary>
        /// Both arguments are dereferenced, so a null one throws NullReferenceException.
        /// </summary>
        public ScaCadTipoOrdemServicoUpdateModel(ScaCadTipoOrdemServicoModel registroBase, ScaCadTipoOrdemServicoBaseModel registroOriginal)
        {
            OriginalIdTipoOrdemServico = registroOriginal.IdTipoOrdemServico;
            IdTipoOrdemServico = registroBase.IdTipoOrdemServico;
            CodTipoOrdemServico = registroBase.CodTipoOrdemServico;
            Descricao = registroBase.Descricao;
            Situacao = registroBase.Situacao;
            DtaInativacao = registroBase.DtaInativacao;
        }
    }
}
