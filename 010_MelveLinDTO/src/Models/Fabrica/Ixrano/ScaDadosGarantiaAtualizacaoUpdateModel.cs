/*
 * Builds a warranty update record from the new values and the original key.
 */
namespace MelveLin.DTO.Models.Fabrica.Ixrano
{
    public class ScaDadosGarantiaAtualizacaoUpdateModel : ScaDadosGarantiaAtualizacaoIdModel
    {
        public long OriginalIdGarantiaAtualiza { get; set; }
        /// <summary>
        /// The constructor copies the original IdGarantiaAtualiza first, then copies the new values
        /// from the id variant. CodSituacaoRr does not exist on this path, so it is never copied.
        /// </summary>
        public ScaDadosGarantiaAtualizacaoUpdateModel(ScaDadosGarantiaAtualizacaoIdModel registroBase, ScaDadosGarantiaAtualizacaoBaseModel registroOriginal)
        {
            OriginalIdGarantiaAtualiza = registroOriginal.IdGarantiaAtualiza;

            IdGarantiaAtualiza = registroBase.IdGarantiaAtualiza;
            IdGarantia = registroBase.IdGarantia;
            Sequencia = registroBase.Sequencia;
            IdSituacaoRr = registroBase.IdSituacaoRr;
            DtaCadastro = registroBase.DtaCadastro;
            UsuarioCadastro = registroBase.UsuarioCadastro;
        }
    }
}
