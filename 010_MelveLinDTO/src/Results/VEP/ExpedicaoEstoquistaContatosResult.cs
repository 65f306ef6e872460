/*
 * Represents one stock-keeper contact row whose Tipo drives two derived values. When Tipo is 'D',
 * the row gets one color and the return-to-stock action text. Any other Tipo gets a different
 * color and the separate-for-shipping text. Direcao is a string here, not a char as in
 * ExpedicaoContatosResult.
 */
using System;

namespace MelveLin.DTO.Results.VEP
{
    public class ExpedicaoEstoquistaContatosResult
    {
        public string Direcao { get; set; }
        public string TipoVenda { get; set; }
        public char Tipo { get; set; }

        public string GridCorLinha
        {
            get
            {
                // The check is case-sensitive, so 'd' and the default '\0' fall through to the
                // second color.
                if (Tipo == 'D')
                {
                    return "#800000";
                }
                return "#008000";
            }
        }

        public char SeparacaoIniciada { get; set; }
        public long Contato { get; set; }
        public DateTime DtaContato { get; set; }
        public long Romaneio { get; set; }
        public string NomeVendedor { get; set; }
        public string NomeSeparador { get; set; }
        public string NomeExpedidor { get; set; }
        public DateTime DataRequisicao { get; set; }
        public string NomeAbreviadoDepartamento { get; set; }
        public string NomeTransportadora { get; set; }
        public decimal ValorRomaneio { get; set; }
        public string Observacao { get; set; }
        public string TipoTransacao { get; set; }
        /// <summary>
        /// Mirrors GridCorLinha's test, so a row's color and action text always agree.
        /// </summary>
        public string Acao
        {
            get
            {
                if (Tipo == 'D')
                {
                    // These interpolated strings have no placeholders, so they are plain constant
                    // text.
                    return $"Devolver para estoque";
                }
                return $"Separar para a expedição";
            }
        }
        public DateTime? DtaSeparacaoInicio { get; set; }
        public DateTime? DtaSeparacaoFim { get; set; }
        public DateTime? DtaExpedicaoInicio { get; set; }
        public DateTime? DtaExpedicaoFim { get; set; }
        public DateTime? DtaNotaFiscal { get; set; }
        public char LiberadoParaExpedicao { get; set; }
        public string NotaFiscal { get; set; }
    }
}
