/*
 * Holds ICMS exemption settings for a service call: an optional reason code and two
 * single-character flags.
 */
namespace MelveLin.DTO.Results.Oficina.Atendimento
{
    public class AtendimentoIcmsDesoneradoResult
    {
        public int? MotivoDesoneracao { get; set; }
        public char NaodescontarIcmsdesonerado { get; set; }
        public char DescontarValorICMSDesoneradoNota { get; set; }
    }
}
