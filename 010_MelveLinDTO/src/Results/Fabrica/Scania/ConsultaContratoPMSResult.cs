/*
 * Carries a contract lookup answer as text fields only, FinalDate included, plus a separate
 * MensagemSemContrato field. Nothing here parses or checks any value.
 */
namespace MelveLin.DTO.Results.Fabrica.Scania
{
	public class ConsultaContratoPMSResult
	{
       public string? TipoContrato { get; set; }

       public string? FlagLocal { get; set; }

       public string? CurrentSituation { get; set; }

       public string? ContractNumber { get; set; }

       public string? FinalDate { get; set; }

	   public string? MensagemSemContrato { get; set; }
     
    }
}
