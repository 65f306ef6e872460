/*
 * One client in a seller's list by profile, with the days since the last invoice and an optional
 * invoice date.
 */
namespace MelveLin.DTO.Models.VEP
{
    public class ListaClientesPorPerfilModel
    {
        public int CodigoVendedor { get; set; }
        public int CodigoCliente { get; set; }
        public string NomeCliente { get; set; }
        public int DiasUltimaNota { get; set; }
        public string Perfil { get; set; }
        public DateTime? DataUltimaNota { get; set; }
    }
}
