/*
 * Pairs a request carrying Empresa, Revenda, Usuario and a PerguntaEmitirNotaFiscal string with a
 * response of enable flags, a print flag, a toast message and an optional invoice number. Neither
 * type has validation, so unset flags read as false.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Faturamento
{
    public class PreparaInserirNotaEntradaRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Usuario { get; set; }
        public string PerguntaEmitirNotaFiscal { get; set; }
    }

    public class PreparaInserirNotaEntradaModel
    {
        public bool BtnConfirmaOperacaoNfeEnabled { get; set; }
        public bool CampoNrNotaFiscalEnabled { get; set; }
        public bool CampoSerieNotaFiscalEnabled { get; set; }
        public bool ImprimeNota { get; set; }
        public string ToastAlertaMensagem { get; set; }
        public long? NumeroNotaFiscal { get; set; }
    }
}
