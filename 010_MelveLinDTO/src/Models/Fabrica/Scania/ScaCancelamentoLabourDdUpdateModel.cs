/*
 * Merges new values with the original IdCancelaLabourDd, so an update can find the row by its old
 * key while writing a new one.
 */
namespace MelveLin.DTO.Models.Fabrica.Scania
{
    public class ScaCancelamentoLabourDdUpdateModel : ScaCancelamentoLabourDdModel
    {
        public long OriginalIdCancelaLabourDd { get; set; }

        /// <summary>
        /// Only the original key is read from registroOriginal, and every other field comes from
        /// registroBase; a null argument throws NullReferenceException.
        /// </summary>
        public ScaCancelamentoLabourDdUpdateModel(ScaCancelamentoLabourDdModel registroBase, ScaCancelamentoLabourDdBaseModel registroOriginal)
        {
            OriginalIdCancelaLabourDd = registroOriginal.IdCancelaLabourDd;
            IdCancelaLabourDd = registroBase.IdCancelaLabourDd;
            IdCancelaJobDd = registroBase.IdCancelaJobDd;
            LabouridOld = registroBase.LabouridOld;
            LabouridNew = registroBase.LabouridNew;
            DtaEvento = registroBase.DtaEvento;
        }
    }
}
