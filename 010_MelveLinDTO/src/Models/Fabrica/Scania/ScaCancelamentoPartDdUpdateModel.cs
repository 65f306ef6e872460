/*
 * Merges new values with the original IdCancelaPartDd, so an update can match the row by its old
 * key even when the key changes.
 */
namespace MelveLin.DTO.Models.Fabrica.Scania
{
    public class ScaCancelamentoPartDdUpdateModel : ScaCancelamentoPartDdModel
    {
        public long OriginalIdCancelaPartDd { get; set; }

        /// <summary>
        /// registroOriginal supplies only the old key and registroBase supplies the rest; a null
        /// argument throws NullReferenceException.
        /// </summary>
        public ScaCancelamentoPartDdUpdateModel(ScaCancelamentoPartDdModel registroBase, ScaCancelamentoPartDdBaseModel registroOriginal)
        {
            OriginalIdCancelaPartDd = registroOriginal.IdCancelaPartDd;
            IdCancelaPartDd = registroBase.IdCancelaPartDd;
            IdCancelaJobDd = registroBase.IdCancelaJobDd;
            PartidOld = registroBase.PartidOld;
            PartidNew = registroBase.PartidNew;
            DtaEvento = registroBase.DtaEvento;
        }
    }
}
