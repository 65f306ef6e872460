/*
 * Empresa, Revenda and Sequencia, which identify a JunMovimentoEstoque record.
 */
namespace MelveLin.DTO.Models.Recapagem
{
    public class JunMovimentoEstoqueBaseModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Sequencia { get; set; }
    }
}
