/*
 * Describes one service line with Empresa, Avaliacao, DesServico, a decimal ValServico and int ids
 * for a vehicle part and a photo; Sequencia is nullable, so it can be left unset while the other
 * ints default to 0.
 */
namespace MelveLin.DTO.Models.Veiculo.Cadastro
{
    public class VeiAvaliacaoServModel : VeiAvaliacaoServBaseModel
    {
        public int? Sequencia { get; set; }
        public int Empresa { get; set; }
        public int Avaliacao { get; set; }
        public string DesServico { get; set; }
        public decimal ValServico { get; set; }
        public int IdParteVeiculo { get; set; }
        public int IdFoto { get; set; }
    }
}
