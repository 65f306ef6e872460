/*
 * Holds one fiscal-document line for StarClass assembly. It has the note number and date, the
 * customer document (raw and formatted), city, item and group. It also carries the quantity and
 * the money values of the line.
 */
namespace MelveLin.DTO.Models.Fabrica.RENNOTIA
{
    public class RennotiaMontaStarClassModel
    {
        public int NumeroNotaFiscal { get; set; }
        public DateTime DtaDocumento { get; set; }
        public string CpfCgc { get; set; }
        public string CpfCgcFormatado { get; set; }
        /// <summary>
        /// Fisjur and TipoLinha are single-character codes whose meanings are set by the code that
        /// fills them.
        /// </summary>
        public char Fisjur { get; set; }
        public char TipoLinha { get; set; }
        public string Municipio { get; set; }
        public string ItemEdicao { get; set; }
        public string Grupo { get; set; }
        /// <summary>
        /// Quantity and all money values are decimal and non-nullable, so a missing amount reads as
        /// 0.
        /// </summary>
        public decimal Quantidade { get; set; }
        public decimal ValCustoReposicao { get; set; }
        public decimal ValPublico { get; set; }
        public decimal ValDesconto { get; set; }
        public decimal ValItem { get; set; }
        public decimal ValIss { get; set; }
        public decimal ValIcm { get; set; }
        public decimal ValPis { get; set; }
        public decimal ValCofins { get; set; }
        /// <summary>
        /// Condicao is int? and Vendedor is decimal?, so either may be absent on a line.
        /// </summary>
        public int? Condicao { get; set; }
        public decimal? Vendedor { get; set; }
        public int Departamento { get; set; }
    }
}
