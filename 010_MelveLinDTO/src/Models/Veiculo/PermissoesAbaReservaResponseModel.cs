/*
 * Holds one boolean per reservation tab component, named after its edit field, checkbox or button.
 * It also holds a flag and text for the negotiation situation label, and one overall flag for the
 * tab's components.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Veiculo
{
    public class PermissoesAbaReservaResponseModel
    {
        public bool EdtCodigoCliente { get; set; }
        public bool EdtNomeCliente { get; set; }
        public bool EdtCodigoVendedor { get; set; }
        public bool EdtNomeVendedor { get; set; }
        public bool EdtDtaInicioReserva { get; set; }
        public bool EdtDtaFimReserva { get; set; }
        public bool EdtTipoReserva { get; set; }
        public bool EdtObservacao { get; set; }
        public bool ChkReservado { get; set; }
        public bool BtnCancelarReserva { get; set; }
        public bool VisibleLblSituacaoNegociacao { get; set; }
		/// <summary>
		/// This text pairs with the visibility flag above it.
		/// </summary>
		public string TextoSituacaoNegociacao { get; set; }
        public bool HabilitaComponentesAbaReserva { get; set; }
    }
}
