/*
 * One stored pick-list line: list and entry number, contact and optional order, item, single-char
 * type, situation and direction, request, separation and delivery dates, requester, printer and
 * print order, quantity and unit value, conferred quantity and users, volumes, invoice number and
 * a problem reason.
 */
namespace MelveLin.DTO.Models.Pecas
{
    public class PecRomaneioModel
    {
        /// <summary>
        /// Romaneio is long here but int in PecDadosRomaneioModel and string in the simple models,
        /// so conversions between them must allow for values beyond int range and for non-numeric
        /// text.
        /// </summary>
        public long Romaneio { get; set; }
        public int NroLancamento { get; set; }
        public long Contato { get; set; }
        public int? NroOs { get; set; }
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int ItemEstoque { get; set; }
        public char Tipo { get; set; }
        public char Situacao { get; set; }
        public DateTime DtaRequisicao { get; set; }
        public int? Impressora { get; set; }
        public char Direcao { get; set; }
        public int Solicitante { get; set; }
        public double Quantidade { get; set; }
        public int? OrdemImpressao { get; set; }
        public string Observacao { get; set; }
        public decimal ValUnitario { get; set; }
        public char? TipoAtendimento { get; set; }
        public DateTime DtaEntregaExpedicao { get; set; }
        public DateTime DtaInicioSeparacao { get; set; }
        public string EspecieVolume { get; set; }
        public string MotivoProblema { get; set; }
        public int NumeroNotaFiscalEntrada { get; set; }
        public int NumeroVolume { get; set; }
        public decimal QtdConferida { get; set; }
        public decimal QtdVolumes { get; set; }
        public string UsuarioConferencia { get; set; }
        public string UsuarioSeparacao { get; set; }
    }
}
