/*
 * One integer, QuantidadeTotal, which is zero unless set.
 */
namespace MelveLin.DTO.Models.Financeiro.Integracao.Deps
{
    public class ChequesDevolvidosInformadosUsuario
    {
        public int QuantidadeTotal { get; set; }
    }
}
