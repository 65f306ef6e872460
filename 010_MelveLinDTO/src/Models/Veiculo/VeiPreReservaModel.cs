/*
 * Stored record keyed by Empresa, Revenda and IdPreReserva; Tipo, Cliente, VendedorPreReserva,
 * Usuario and NroPedido are nullable, while Situacao and both dates are value types that always
 * hold something.
 */
namespace MelveLin.DTO.Models.Veiculo
{
    public class VeiPreReservaModel : VeiPreReservaBaseModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int IdPreReserva { get; set; }
        public char? Tipo { get; set; }
        public int? Cliente { get; set; }
        public int? VendedorPreReserva { get; set; }
        public string CodVeiculo { get; set; }
        /// <summary>
        /// An unset Situacao holds '\0', which the char? in ModificaVeiPreReservaRequest can tell
        /// apart from null.
        /// </summary>
        public char Situacao { get; set; }
        public DateTime DtaReserva { get; set; }
        public DateTime DtaFimReserva { get; set; }
        public string Observacao { get; set; }
        public int? Usuario { get; set; }
        public int? NroPedido { get; set; }
    }
}
