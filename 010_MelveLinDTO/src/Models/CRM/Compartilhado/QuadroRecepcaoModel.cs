/*
 * Holds one row with the key Empresa, Revenda, Contato and Ficha, the ids Cliente and Vendedor
 * with their names, and display strings.
 */
namespace MelveLin.DTO.Models.CRM.Compartilhado
{
    public class QuadroRecepcaoModel
    {
        public int Cliente { get; set; }
        public string ClienteNome { get; set; }
        public long Contato { get; set; }
        public string DesFamilia { get; set; }
        public string DesFormaContato { get; set; }
        public string DesOrigemTrafego { get; set; }
        public string Disponibilidade { get; set; }
        public int Empresa { get; set; }
        public long Ficha { get; set; }
        /// <summary>
        /// MesaAtendimento is an int; Disponibilidade and SessoesAtivas arrive as strings.
        /// </summary>
        public int MesaAtendimento { get; set; }
        public int Revenda { get; set; }
        public string SessoesAtivas { get; set; }
        public string TipoContato { get; set; }
        public int Vendedor { get; set; }
        public string VendedorNome { get; set; }
    }
}
