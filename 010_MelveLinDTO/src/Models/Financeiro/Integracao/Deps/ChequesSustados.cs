/*
 * One integer, Total, which is zero unless set.
 */
namespace MelveLin.DTO.Models.Financeiro.Integracao.Deps
{
    public class ChequesSustados
    {
        public int Total { get; set; }
    }
}
