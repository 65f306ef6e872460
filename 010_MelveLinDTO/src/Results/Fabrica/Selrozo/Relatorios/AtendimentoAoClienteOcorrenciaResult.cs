/*
 * Pairs an occurrence code with its name as one report entry; the constructor fills both, and the
 * public setters still allow later changes.
 */
namespace MelveLin.DTO.Results.Fabrica.Selrozo.Relatorios
{
    public class AtendimentoAoClienteOcorrenciaResult
    {
        public AtendimentoAoClienteOcorrenciaResult(int CodOcorrencia, string NomeOcorrencia)
        {
            this.CodOcorrencia = CodOcorrencia;
            this.NomeOcorrencia = NomeOcorrencia;
        }

        public int CodOcorrencia { get; set; }
        public string NomeOcorrencia { get; set; }
    }
}
