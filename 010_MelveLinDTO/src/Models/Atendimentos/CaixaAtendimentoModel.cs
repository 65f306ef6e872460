/*
 * Groups Empresa, Revenda, a Caixa number and a Usuario code as plain integers.
 */
namespace MelveLin.DTO.Models.Atendimentos
{
    public class CaixaAtendimentoModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Caixa { get; set; }
        public int Usuario { get; set; }
    }
}
