/*
 * Represents one shipping contact row with three derived read-only values. Conferido compares the
 * requested and checked quantities. GridCorLinha picks a row color string from Tipo, and
 * GridCorLinhaExpedicaoItens picks one from Direcao. None of the derived values can be set, so
 * serializers and screens see them recomputed from the stored fields on each read.
 */
using System;

namespace MelveLin.DTO.Results.VEP
{
    public class ExpedicaoContatosResult
    {
        public long Contato { get; set; }
        public DateTime DtaContato { get; set; }
        public long Romaneio { get; set; }
        public DateTime DataRequisicao { get; set; }
        public string NomeTransportadora { get; set; }
        public char Tipo { get; set; }
        public string NomeAbreviadoDepartamento { get; set; }
        public string TipoTransacao { get; set; }
        public decimal ValorRomaneio { get; set; }
        public string Observacao { get; set; }
        public double QtdConferida { get; set; }
        public double Quantidade { get; set; }
        public long? NroNotaFiscal { get; set; }
        public DateTime? DataEmissao { get; set; }

        public char Conferido
        {
            get
            {
                // object.Equals boxes both doubles and compares them exactly, with no tolerance.
                // 3.0 and 3.0 give 'S', 3.0 and 2.9999 give 'N', and 0 and 0 give 'S'.
                // Double.Equals treats NaN as equal to NaN, so two NaN values also give 'S'.
                if (object.Equals(this.Quantidade, this.QtdConferida))
                {
                    return 'S';
                }
                return 'N';
            }
        }

        public char LiberadoExpedicao { get; set; }

        public string GridCorLinha
        {
            get
            {
                // Only an upper-case 'D' selects the first color. Any other character, including
                // an unset '\0' or a lower-case 'd', gets the second.
                if(Tipo == 'D')
                {
                    return "#800000";
                }
                return "#145DA0";
            }
        }
        public DateTime? DtaSeparacaoInicio { get; set; }
        public DateTime? DtaSeparacaoFim { get; set; }
        public DateTime? DtaExpedicaoInicio { get; set; }
        public DateTime? DtaExpedicaoFim { get; set; }
        public DateTime? DtaNotaFiscal { get; set; }
        public string NotaFiscal { get; set; }
        public string NomeVendedor { get; set; }
        public string NomeSeparador { get; set; }
        public string NomeExpedidor { get; set; }
        public char Direcao { get; set; }
        public string GridCorLinhaExpedicaoItens
        {
            get
            {
                // Uses the same two colors as GridCorLinha, but the choice comes from Direcao
                // instead of Tipo, so the two can differ on the same row.
                if(Direcao == 'D')
                {
                    return "#800000";
                }
                return "#145DA0";
            }
        }
    }
}
