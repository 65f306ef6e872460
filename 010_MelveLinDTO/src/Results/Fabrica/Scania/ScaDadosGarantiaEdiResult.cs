/*
 * Flat text record of a result with the numbers NumeroDn, NroRR, ClaimYear, FailureNumber and
 * NroRrOrigem, plus a ResultCode. It also holds the fault fields as strings, the date included,
 * and ExternalRowId. Every field is nullable and none is parsed or checked.
 */
namespace MelveLin.DTO.Results.Fabrica.Scania
{
	public class ScaDadosGarantiaEdiResult
	{
 
        public string? NumeroDn { get; set; }
 
        public string? NroRR { get; set; }
 
        public string? ClaimYear { get; set; }
 
        public string? FailureNumber { get; set; }
 
        public string? NroRrOrigem { get; set; }
 
        public string? ResultCode { get; set; }
 
        public string? FaultDescription { get; set; }
 
        public string? FaultDate { get; set; }
 
        public string? FaultSource { get; set; }
 
        public string? FaultColumn { get; set; }
 
        public string? FaultValue { get; set; }
 
        public string? FaultMessage { get; set; }
 
        public string? ExternalRowId { get; set; }    
    }
}
