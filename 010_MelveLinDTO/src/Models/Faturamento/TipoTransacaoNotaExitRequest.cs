/*
 * Request and result for leaving the transaction-type field. The request identifies the note and
 * sends six flag fields and the department. The result returns those same six fields and
 * Departamento. It adds enable flags for buttons, the vehicle group box, the cancelled-reference
 * checkbox and the department, plus three further flag values.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class TipoTransacaoNotaExitRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Usuario { get; set; }
        public string TipoTransacao { get; set; }
        public long? NumeroNotaFiscal { get; set; }
        public string SerieNotaFiscal { get; set; }
        public int? Contador { get; set; }
        public char? NotaOrdem { get; set; }
        public char? NfSemrateio { get; set; }
        public char? SomaIcmsRetido { get; set; }
        public char? SomaIcmretCusto { get; set; }
        public char? CkbUsaRateioFrete { get; set; }
        /// <summary>
        /// Departamento is nullable, so a note without a department sends null rather than 0.
        /// </summary>
        public int? Departamento { get; set; }
    }

    public class TipoTransacaoNotaExitResult
    {
        public bool BtnImportarEnabled { get; set; }
        public bool BtnLerOSEnabled { get; set; }
        public bool NavManutencaoEnabled { get; set; }
        public bool BtnImportaDadosNfeEnabled { get; set; }
        public bool GrupoBoxVeiculoOrigemItemEnabled { get; set; }
        public char? EntradaIndustrializacao { get; set; }
        public char? SomaIcmsNormalCusto { get; set; }
        public char? CkbConferencia { get; set; }
        public bool CkbNfRefNotaCancelEnabled { get; set; }
        public char? NotaOrdem { get; set; }
        public char? NfSemrateio { get; set; }
        public char? SomaIcmsRetido { get; set; }
        public char? SomaIcmretCusto { get; set; }
        public char? CkbUsaRateioFrete { get; set; }
        public bool DepartamentoEnabled { get; set; }
        public int? Departamento { get; set; }
    }
}
