/*
 * Each queue row carries the Empresa, Revenda and Processo values of a ProcessoFabricaModel row,
 * plus the order, chassi, contact or invoice data for that step. Its outcome is recorded in
 * CodigoRetorno, DescricaoRetorno and DataTransmissao.
 */
using System;

namespace MelveLin.DTO.Models.Fabrica.Obvavex
{
    /// <summary>
    /// Queue entry for a Obvavex integration step. There are no mapping attributes, so columns and
    /// fields bind by property name.
    /// </summary>
    public class ProcessosObvavexModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Sequencia { get; set; }
        public int Processo { get; set; }
        public DateTime DataInclusao { get; set; }
        /// <summary>
        /// Situacao is a single char, so a status wider than one character cannot be held.
        /// </summary>
        public char Situacao { get; set; }
        public int? NumeroOrdemServico { get; set; }
        public string Chassi { get; set; }
        public int? Contato { get; set; }
        public int? CampoInt { get; set; }
        public string CampoString { get; set; }
        /// <summary>
        /// The return code, transmission date and CargaInicial are value types with no null form,
        /// unlike the nullable order, contact and invoice fields.
        /// </summary>
        public int CodigoRetorno { get; set; }
        public string DescricaoRetorno { get; set; }
        public DateTime DataTransmissao { get; set; }
        public char CargaInicial { get; set; }
        public int? NumeroNotaFiscal { get; set; }
        public string SerieNotaFiscal { get; set; }
        public string TipoTransacao { get; set; }
        public int? Contador { get; set;}
        public int? OrdemItem { get; set; }
        public int? OrdemServico { get; set; }
    }
}
