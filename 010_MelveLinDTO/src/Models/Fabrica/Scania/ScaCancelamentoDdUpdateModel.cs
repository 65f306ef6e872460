/*
 * Merges new values with the original IdCancelaDd, kept as OriginalIdCancelamentoDd, so an update
 * can find the row even when the id changes.
 */
namespace MelveLin.DTO.Models.Fabrica.Scania
{
    public class ScaCancelamentoDdUpdateModel : ScaCancelamentoDdModel
    {
        public int OriginalIdCancelamentoDd { get; set; }

        /// <summary>
        /// Every field except the original id comes from registro; a null argument throws
        /// NullReferenceException.
        /// </summary>
        public ScaCancelamentoDdUpdateModel(ScaCancelamentoDdModel registro, ScaCancelamentoDdBaseModel identificador)
        {
            OriginalIdCancelamentoDd = identificador.IdCancelaDd;
            IdCancelaDd = registro.IdCancelaDd;
            Contato = registro.Contato;
            DtaEvento = registro.DtaEvento;
            Empresa = registro.Empresa;
            NrOs = registro.NrOs;
            Origem = registro.Origem;
            Revenda = registro.Revenda;
            WorkorderNew = registro.WorkorderNew;
            WorkorderOld = registro.WorkorderOld;
        }
    }
}
