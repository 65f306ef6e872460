/*
 * Ties an OS piece entry, keyed by EmpresaMTB, Revenda, NroOS, Contato, NroLancamento and
 * NroSolicitacao, to the entry-note item it came from. The entry-note fields mirror those on
 * ItemAtendimentoBalcaoModel. Here NumeroNotaFiscalEntrada is an int rather than Int64, so it
 * holds at most 2147483647.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Pecas
{
    public class OfiPecaOsMaisTribModel
    {
       
        public int EmpresaMTB { get; set; }
        public int Revenda { get; set; }
        public int NroOS { get; set; }
        public int Contato { get; set; }
        public int NroLancamento { get; set; }
        public int NroSolicitacao { get; set; }
        /// <summary>
        /// Bitributação (Itens entrada)
        /// </summary>
        public int EmpresaNotaFiscalEntrada { get; set; }
        public int RevendaNotaFiscalEntrada { get; set; }
        public int NumeroNotaFiscalEntrada { get; set; }
        public string SerieNotaFiscalEntrada { get; set; }
        public string TipoTransacaoNotaFiscalEntrada { get; set; }
        public int ContadorNotaFiscalEntrada { get; set; }
        public int OrdemItemNf { get; set; }
        public string NfeChaveAcessoEntrada { get; set; }
        public int CodigoTributacaoItemEntrada { get; set; }
        public int CodigoFiscalOperacaoItemEntrada { get; set; }
    }
}
