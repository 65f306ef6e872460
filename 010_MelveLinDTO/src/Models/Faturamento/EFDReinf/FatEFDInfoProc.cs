/*
 * One InfoProcs entry of FatEFDRecursosRep; even VlrNRet is held as text, not as a number.
 */
namespace MelveLin.DTO.Models.Faturamento.EFDReinf
{
    public class FatEFDInfoProc
    {
        public string TpProc { get; set; }
        public string NrProc { get; set; }
        public string CodSusp { get; set; }
        public string VlrNRet { get; set; }
    }
}
