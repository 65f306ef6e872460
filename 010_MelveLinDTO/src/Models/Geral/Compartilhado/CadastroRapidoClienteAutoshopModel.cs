/*
 * Input for a quick client registration. Company, Revenda, user, name, mobile and the
 * contact-acceptance flag are required; CPF/CNPJ, plate, owner-change confirmation and Uf are
 * optional.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Geral.Compartilhado
{
    public class CadastroRapidoClienteAutoshopModel
    {
        [Required()]
        public int Empresa { get; set; }
        [Required()]
        public int Revenda { get; set; }
        [Required()]
        public int Usuario { get; set; }
        [Required()]
        public string Nome { get; set; }
        /// <summary>
        /// The mobile number is a long, so leading zeros and formatting characters cannot be kept.
        /// </summary>
        [Required()]
        public long Celular { get; set; }
        public string CPFCNPJ { get; set; }
        [Required()]
        public char AceitaContatado { get; set; }
        public string Placa { get; set; }
        public string ConfirmacaoAlteracaoDeProprietario { get; set; }
        public string Uf { get; set; }
    }
}
