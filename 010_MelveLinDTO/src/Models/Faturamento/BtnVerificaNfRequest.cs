/*
 * Request and result shapes for a note-verification action. The request extends
 * FatMovimentoCapaBaseModel with a required user, an optional referenced note (number, series,
 * transaction and counter), an answer string for the import prompt and a reversal flag.
 * BtnVerificaNfResult returns log text and color plus four nullable enable flags and a discount
 * type. ImportaNotaAjusteEstornoResult repeats those five state fields without the log.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Faturamento
{
    public class BtnVerificaNfRequest : FatMovimentoCapaBaseModel
    {
        [Required]
        public int Usuario { get; set; }
        public long? NfReferencialNota { get; set; }
        public string NfReferencialSerie { get; set; }
        public string NfReferencialTransacao { get; set; }
        public int? NfReferencialContador { get; set; }
        public string PerguntaImportarDadosNota { get; set; }
        public char? NfAjusteEstorno { get; set; }
    }

    public class BtnVerificaNfResult
    {
        public string LogNfComplementarText { get; set; }
        public string LogNfComplementarColor { get; set; }
        public bool? NavManutencaoEnabled { get; set; }
        public bool? BtnIncluirPecaEnabled { get; set; }
        public bool? BtnExcluirPecaEnabled { get; set; }
        public bool? BtnAlterarEnabled { get; set; }
        public int TipoDesconto { get; set; }
    }

    public class ImportaNotaAjusteEstornoResult
    {
        public bool? NavManutencaoEnabled { get; set; }
        public bool? BtnIncluirPecaEnabled { get; set; }
        public bool? BtnExcluirPecaEnabled { get; set; }
        public bool? BtnAlterarEnabled { get; set; }
        public int TipoDesconto { get; set; }
    }
}
