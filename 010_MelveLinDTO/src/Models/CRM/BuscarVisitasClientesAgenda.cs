/*
 * Result row of a visit search, with no logic: an Id, keys for company, revenda, contact and
 * client, user names, the registration date, the client name and Providencias.
 */
namespace MelveLin.DTO.Models.CRM
{
    public class BuscarVisitasClientesAgenda
    {
        public long Id { get; set; }
		public int Empresa { get; set; }
		public int Revenda { get; set; }
		public long Contato { get; set; }
		public long Cliente { get; set; }
		public int UsuarioEncaminhadoAtual { get; set; }
		public string UsuRegistro { get; set; }
		public string UsuEncaminhado { get; set; }
		public string UsuarioAbriu { get; set; }
		public DateTime DtaRegistro { get; set; }
		public string ClienteNome { get; set; }
		public long Providencias { get; set; }

    }
}
