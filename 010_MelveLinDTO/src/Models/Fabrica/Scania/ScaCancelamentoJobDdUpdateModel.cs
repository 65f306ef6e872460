/*
 * Merges new values with the original IdCancelaJobDd, so an update can locate the row by its old
 * key.
 */
namespace MelveLin.DTO.Models.Fabrica.Scania
{
    public class ScaCancelamentoJobDdUpdateModel : ScaCancelamentoJobDdModel
    {
        public long OriginalIdCancelaJobDd { get; set; }

        /// <summary>
        /// All data comes from registroBase and only the original key from registroOriginal; a null
        /// argument throws NullReferenceException.
        /// </summary>
        public ScaCancelamentoJobDdUpdateModel(ScaCancelamentoJobDdModel registroBase, ScaCancelamentoJobDdBaseModel registroOriginal)
        {
            OriginalIdCancelaJobDd = registroOriginal.IdCancelaJobDd;
            IdCancelaJobDd = registroBase.IdCancelaJobDd;
            IdCancelaDd = registroBase.IdCancelaDd;
            JobidOld = registroBase.JobidOld;
            JobidNew = registroBase.JobidNew;
            DtaEvento = registroBase.DtaEvento;
        }
    }
}
