/*
 * Holds one row keyed by Empresa, Revenda and the long Contato.
 */
namespace MelveLin.DTO.Models.CRM.Cadastros
{
    public class DadosEncerraContatoModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public long Contato { get; set; }
        /// <summary>
        /// A char, not a bool, so an unset value reads '\0'.
        /// </summary>
        public char Selecionado { get; set; }
        public int Cliente { get; set; }
        public DateTime DataContato { get; set; }
        public string DescricaoContato { get; set; }
        public string NomeCliente { get; set; }
    }
}
