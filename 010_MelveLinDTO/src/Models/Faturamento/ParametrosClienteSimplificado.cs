/*
 * Carries five nullable single-character flags and the nullable decimal ValorInicialBasePCC. Null
 * in any member means no value was set.
 */
namespace MelveLin.DTO.Models.Faturamento;

public class ParametrosClienteSimplificado
{
    public char? BloqueioCredito { get; set; }

    public char? MarcarIndicePISST { get; set; }

    public char? MarcarIndiceCofinsST { get; set; }

    public char? MarcarIndiceCSLL { get; set; }

    public char? MarcarTributaPCCPecas { get; set; }

    public decimal? ValorInicialBasePCC { get; set; }
}
