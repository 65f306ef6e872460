/*
 * Builds one flat ScaReservaCredito update object from the new values and the old key. The class
 * sits in the ScaClienteCws namespace while its inputs come from ScaReservaCredito, which the
 * using at the top brings in.
 */
using MelveLin.DTO.Models.ScaReservaCredito;

namespace MelveLin.DTO.Models.ScaClienteCws
{
    /// <summary>
    /// Update parameters: the new values from registroBase and the key the row is stored under
    /// (Original*) from registroOriginal.
    /// </summary>
    public class ScaReservaCreditoUpdateModel : ScaReservaCreditoModel
    {
        public int OriginalEmpresa { get; set; }
        public int OriginalRevenda { get; set; }
        public long OriginalContato { get; set; }

        /// <summary>
        /// With no parameterless constructor, both arguments are required, and a null for either
        /// throws NullReferenceException. Example: registroOriginal with Contato 500 and
        /// registroBase with Contato 501 give OriginalContato 500 and Contato 501.
        /// </summary>
        public ScaReservaCreditoUpdateModel(ScaReservaCreditoModel registroBase, ScaReservaCreditoBaseModel registroOriginal)
        {
            OriginalEmpresa = registroOriginal.Empresa;
            OriginalRevenda = registroOriginal.Revenda;
            OriginalContato = registroOriginal.Contato;
            Empresa = registroBase.Empresa;
            Revenda = registroBase.Revenda;
            Contato = registroBase.Contato;
            // The three DateTime fields and the Situacao char are copied as they are, so unset
            // values arrive as DateTime.MinValue and '\0'.
            DataAgendamento = registroBase.DataAgendamento;
            DataConfirmacao = registroBase.DataConfirmacao;
            DataReserva = registroBase.DataReserva;
            Situacao = registroBase.Situacao;
        }
    }
}
