/*
 * One integer, TotalCheques, which is zero unless set.
 */
namespace MelveLin.DTO.Models.Financeiro.Integracao.Deps
{
    public class ChequesDevolvidosOutrosMotivos
    {
        public int TotalCheques { get; set; }
    }
}
