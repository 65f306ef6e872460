/*
 * Plain carrier for one vehicle sale notice, with no validation or column attributes. Only Empresa
 * and TipoMovimento are non-nullable numbers; every other numeric and date value may be null, and
 * strings may be null too.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Fabrica.Zentemex
{
    public class ZentemexAvisoVendaModel
    {
        public int Empresa { get; set; }
        public string Veiculo { get; set; }
        public int TipoMovimento { get; set; }
        public long? NumTransmissao { get; set; }
        public DateTime? DtaTransmissao { get; set; }
        public int? Cliente { get; set; }
        public string Transmitir { get; set; }
        /// <summary>
        /// The nf-suffixed values from here to DtaEntradaSaidanf are all nullable, so the whole
        /// group may be absent.
        /// </summary>
        public int? Empresanf { get; set; }
        public int? Revendanf { get; set; }
        public long? NumeroNotanf { get; set; }
        public string SerieNotanf { get; set; }
        public string TipoTransnf { get; set; }
        public int? ContadorNf { get; set; }
        public DateTime? DtaEntradaSaidanf { get; set; }
        public DateTime? DtaGeracao { get; set; }
    }
}
