/*
 * Input for generating an SMS contact. It holds keys, phone parts as ints, a single-char TipoSms,
 * tag text, two bool switches, and optional references to a service order, a contact and a
 * proposal.
 */
namespace MelveLin.DTO.Models.Geral
{
    public class GeraContatoSmsModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Cliente { get; set; }
        public int UsuarioLogado { get; set; }
        public int CodPais { get; set; }
        /// <summary>
        /// Ddd and Celular are ints, so leading zeros are not kept, and numbers above 2,147,483,647
        /// cannot be held.
        /// </summary>
        public int Ddd { get; set; }
        public int Celular { get; set; }
        public char TipoSms { get; set; }
        public string TextoTag { get; set; }
        public bool Perguntar { get; set; }
        public bool RespondeuPergunta { get; set; }
        public string TipoOs { get; set; }
        /// <summary>
        /// These nullable references stay null when the caller has none to pass.
        /// </summary>
        public int? NroOs { get; set; }
        public long? NroContato { get; set; }
        public int? EmpresaProposta { get; set; }
        public int? RevendaProposta { get; set; }
        public int? PropostaProposta { get; set; }
    }
}
