/*
 * Lists the states of a COAF batch; each value is a character literal, so its stored number is
 * that letter's char code.
 */
using System.ComponentModel;

namespace MelveLin.DTO.Enums.Financeiro.Integracao.Coaf
{
    public enum FinCoafStatusLote
    {
        [Description("Lote pendente de envio")]
        PENDENTE = 'P',
        [Description("Lote enviado ao COAF")]
        ENVIADO = 'E',
        [Description("Lote rejeitado pelo COAF")]
        REJEITADO = 'R',
        /// <summary>
        /// Stored as 'O', because 'P' already belongs to PENDENTE.
        /// </summary>
        [Description("Lote processado pelo COAF")]
        PROCESSADO = 'O',
        [Description("Lote cancelado no COAF")]
        CANCELADO = 'C',
        [Description("Apenas geração do arquivo XML através do último lote pendente.")]
        GERADO_ARQUIVO_XML = 'G'
    }
}
