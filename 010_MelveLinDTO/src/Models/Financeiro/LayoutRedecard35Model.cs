/*
 * Holds flat properties for adjustment, cancellation, pending and debit amounts with their dates
 * and references. There is no logic, and no property is derived from another.
 */
using System;

namespace MelveLin.DTO.Models.Financeiro
{
    public class LayoutRedecard35Model
    {
        /// <summary>
        /// Every DateTime here is non-nullable, so an unfilled date reads as DateTime.MinValue.
        /// </summary>
        public DateTime DataCarta { get; set; }
        public string BandeiraOrigem { get; set; }
        public decimal ValorAjuste { get; set; }
        public decimal ValorCancelado { get; set; }
        public DateTime DataRv { get; set; }
        /// <summary>
        /// NroRv and NumeroRv are separate properties, so setting one does not fill the other;
        /// NroMotivoAjuste and MotivoAjuste are likewise independent.
        /// </summary>
        public int NroRv { get; set; }
        public int PvOriginal { get; set; }
        public string NroCartao { get; set; }
        public string MotivoAjuste { get; set; }
        public int NroPv { get; set; }
        public string Verificador { get; set; }
        /// <summary>
        /// NroNsu is a long, so a number too large for int still fits, while NroPv and NroRv stay
        /// int.
        /// </summary>
        public long NroNsu { get; set; }
        public DateTime DataTransacao { get; set; }
        public decimal ValorPendente { get; set; }
        /// <summary>
        /// Mes accepts any int, and no range of 1 to 12 is enforced here.
        /// </summary>
        public int Mes { get; set; }
        public DateTime DataCredito { get; set; }
        public decimal ValorTransacao { get; set; }
        public int TipoRegistro { get; set; }
        public string TipoDebito { get; set; }
        public string NumeroAutorizacao { get; set; }
        public decimal ValorBruto { get; set; }
        public decimal ValorOriginal { get; set; }
        public int NumeroRv { get; set; }
        public decimal ValorParcela { get; set; }
        public int NroMotivoAjuste { get; set; }
        public string NumeroOrdemDebito { get; set; }
        public DateTime DataAjuste { get; set; }
        public string BandeiraAjustado { get; set; }
        public string Credito { get; set; }
        public decimal ValorDebito { get; set; }
        public string NumeroReferencia { get; set; }
    }
}
