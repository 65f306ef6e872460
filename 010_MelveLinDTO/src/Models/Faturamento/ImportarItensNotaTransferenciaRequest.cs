/*
 * Extends FatMovimentoCapaBaseModel with the user, the keys and date of the transfer invoice being
 * imported, nullable char flags, a print flag and the prompt answers.
 */
using MelveLin.DTO.Models.Faturamento;
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Faturamento
{
    public class ImportarItensNotaTransferenciaRequest : FatMovimentoCapaBaseModel
    {
        public int Usuario { get; set; }
        /// <summary>
        /// Each NotaTransferencia field is nullable, so the referenced invoice can be left out
        /// entirely.
        /// </summary>
        public int? CodRevendaNotaTransferencia { get; set; }
        public long? NumeroNotaFiscalNotaTransferencia { get; set; }
        public string SerieNotaFiscalNotaTransferencia { get; set; }
        public string TipoTransacaoNotaTransferencia { get; set; }
        public int? ContadorNotaTransferencia { get; set; }
        public DateTime? DtaEntradaSaidaNotaTransferencia { get; set; }
        public int? DepartamentoNotaTransferencia { get; set; }
        public int? ClienteNotaTransferencia { get; set; }        
        /// <summary>
        /// Single-character flags where null is distinct from any set character.
        /// </summary>
        public char? ImportaImpostoNfSaidaNotaTransferecia { get; set; }
        public char? ImportaIcmsRetidoNotaTransferencia { get; set; }
        public char? CkbNfRefNotaCancel { get; set; }
        public bool ImprimirNota { get; set; }
        /// <summary>
        /// Holds answers already given, so a repeated request can carry the replies forward.
        /// </summary>
        public RespostaPerguntaImportarItensNotaTransferencia Perguntas { get; set; }




    }
}
