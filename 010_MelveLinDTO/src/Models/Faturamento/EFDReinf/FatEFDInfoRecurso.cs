/*
 * One InfoRecursos entry of FatEFDRecursosRep; VlrBruto and VlrRetApur are text, not numbers.
 */
namespace MelveLin.DTO.Models.Faturamento.EFDReinf
{
    public class FatEFDInfoRecurso
    {
        public string TpRepasse { get; set; }
        public string DescRecurso { get; set; }
        public string VlrBruto { get; set; }
        public string VlrRetApur { get; set; }
    }
}
