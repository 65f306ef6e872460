/*
 * Parameters to import a collector file: the file as a string, company, Revenda, current sequence
 * and count origin.
 */
namespace MelveLin.DTO.Models.Pecas
{
    public class PecDigitacaoContagemLeitorImportarColetorParametrosModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string Arquivo { get; set; }
        public int SequenciaAtual { get; set; }
        public int OrigemContagem { get; set; }
    }
}
