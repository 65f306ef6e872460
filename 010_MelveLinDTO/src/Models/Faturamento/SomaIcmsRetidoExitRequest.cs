/*
 * Request and result for leaving the SomaIcmsRetido field, with answers to prompts. The request
 * identifies the note by type, number, series and counter. It also carries the flag, a
 * confirmation state and answers in RespostaPerguntaNotasEntrada. The result returns the flag, the
 * checkbox and the confirmation. PerguntaNotasEntrada pairs two full answer sets, one under
 * RespostaSim and one under RespostaNao.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class SomaIcmsRetidoExitRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Usuario { get; set; }
        public string TipoTransacao { get; set; }
        public long? NumeroNotaFiscal { get; set; }
        public string SerieNotaFiscal { get; set; }
        public int? Contador { get; set; }
        public char? SomaIcmsRetido { get; set; }
        /// <summary>
        /// Also present in SomaIcmsRetidoExitResult, so this value can round-trip between calls.
        /// </summary>
        public bool ConfirmouAPerguntaI0499 { get; set; }
        public char? CkbUsarEstesVlrsICMSRet { get; set; }
        public RespostaPerguntaNotasEntrada Perguntas { get; set; }
    }


    public class SomaIcmsRetidoExitResult
    {
        public char? CkbUsarEstesVlrsICMSRet { get; set; }
        public bool ConfirmouAPerguntaI0499 { get; set; }
        public char? SomaIcmsRetido { get; set; }
    }

    public class RespostaPerguntaNotasEntrada
    {
        public string PerguntaI0499 { get; set; }
        public string PerguntaI0599 { get; set; }
        public string PerguntaI0600 { get; set; }
        public string PerguntaI0825 { get; set; }
    }

    public class PerguntaNotasEntrada
    {
        public RespostaPerguntaNotasEntrada RespostaSim { get; set; }

        public RespostaPerguntaNotasEntrada RespostaNao { get; set; }
    }
}
