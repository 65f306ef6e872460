/*
 * Approval state as two int codes and a text flag, with an optional decimal approved value that is
 * null when absent.
 */
namespace MelveLin.DTO.Models.Geral.Cadastro.Usuarios
{
    public class SituacaoAprovacaoModel
    {
        public int Situacao { get; set; }
        public string Aprovado { get; set; }
        public int Aprovacao { get; set; }
        public decimal? ValAprovado { get; set; }
    }
}
