/*
 * One row of the lost sales confirmation result, with customer, competitor, vehicle, seller and
 * region data.
 */
namespace MelveLin.DTO.Models.CRM
{
    public class ConfirmacaoVendasPerdidasResult
    {
        public int Cliente { get; set; }
        public string Concorrente { get; set; }
        public string Contato { get; set; }
        /// <summary>
        /// Both dates here are non-nullable, so a row without a date holds DateTime.MinValue,
        /// unlike the nullable date in ConfirmaVendasPerdidasRequest.
        /// </summary>
        public DateTime DtaFechamento { get; set; }
        public DateTime DtaVendaPerdida { get; set; }
        public int Empresa { get; set; }
        public string Marca { get; set; }
        public string Modelo { get; set; }
        public string Providencia { get; set; }
        public string Regiao { get; set; }
        public int Revenda { get; set; }
        /// <summary>
        /// Text here, whereas the confirmation filter's Confirmada is an int.
        /// </summary>
        public string VendaPerdidaconfirmada { get; set; }
        public string Vendedor { get; set; }
    }
}
