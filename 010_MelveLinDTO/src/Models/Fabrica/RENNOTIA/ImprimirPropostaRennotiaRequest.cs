namespace MelveLin.DTO.Models.Fabrica.RENNOTIA
{
    /// <summary>
    /// Selects a Proposta and a Cliente, both long, plus five independent bool flags. Each flag
    /// defaults to false, so any option not set is off.
    /// </summary>
    public class ImprimirPropostaRennotiaRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public long Proposta { get; set; }
        public long Cliente { get; set; }
        public bool GerarPDFDetalhado { get; set; }
        public bool GerarPDFSimplificado { get; set; }
        public bool IncluirFichaTecnica { get; set; }
        public bool IncluirImagemSerie { get; set; }
        public bool IncluirServicos { get; set; }
    }
}
