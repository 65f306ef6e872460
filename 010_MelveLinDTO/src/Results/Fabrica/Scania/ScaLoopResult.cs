/*
 * Keys a record by company, branch, long contact id, request number and entry number.
 */
namespace MelveLin.DTO.Results.Fabrica.Scania
{
    public class ScaLoopResult
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public long Contato { get; set; }
        public int NroSolicitacao { get; set; }
        public int NroLancamento { get; set; }
    }
}
