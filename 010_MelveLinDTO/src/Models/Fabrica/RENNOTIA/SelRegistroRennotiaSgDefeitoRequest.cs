/*
 * Selection request for warranty-defect records. It covers company, dealer, work order, the
 * replaced-parts tab and the current selection as one string.
 */
namespace MelveLin.DTO.Models.Fabrica.RENNOTIA
{
    public class SelRegistroRennotiaSgDefeitoRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int NroOs { get; set; }
        public string AbaPecaRep { get; set; }
        public string Selecionados { get; set; }
    }
}
