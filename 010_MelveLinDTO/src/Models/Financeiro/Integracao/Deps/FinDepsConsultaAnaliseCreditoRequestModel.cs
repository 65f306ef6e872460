/*
 * Names the Cliente within an Empresa and Revenda, all three as ints.
 */
namespace MelveLin.DTO.Models.Financeiro.Integracao.Deps
{
    public class FinDepsConsultaAnaliseCreditoRequestModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Cliente { get; set; }
    }
}
