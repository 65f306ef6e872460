/*
 * Lookup request with Cep held as an int, which drops leading zeros, plus company, dealer, user
 * and PerguntaCadastrarCep.
 */
namespace MelveLin.DTO.Models.Geral
{
    public class ObterCepCadastroRequest
    {
        public string PerguntaCadastrarCep { get; set; }
        public int Cep { get; set; }
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Usuario { get; set; }
    }
}
