/*
 * Identifies a proposal negotiation by Empresa, Revenda, Proposta and Negociacao, with Usuario,
 * Senha, CodUsuario and a single-char Situacao.
 */
namespace MelveLin.DTO.Models.Veiculo
{
    public class AprovarReprovarFormaModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Proposta { get; set; }
        public int Negociacao { get; set; }
        public string Usuario { get; set; }
        public string Senha { get; set; }
        public char Situacao { get; set; }
        public int CodUsuario { get; set; }
    }
}
