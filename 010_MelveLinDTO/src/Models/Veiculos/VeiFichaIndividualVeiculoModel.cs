/*
 * Extends the base vehicle-record key with record data mapped to named columns. Every field added
 * here is either nullable or a string and none is marked Required, so any of them can be left
 * empty; only SerieNotaFiscal and TipoTransacao have length limits.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Veiculos
{
    public class VeiFichaIndividualVeiculoModel : VeiFichaIndividualVeiculoBaseModel
    {
        [Column("DATA_FICHA")]
        public DateTime? DataFicha { get; set; }

        [Column("NUMERO_NOTA_FISCAL")]
        public long? NumeroNotaFiscal { get; set; }

        [Column("SERIE_NOTA_FISCAL")]
        [MaxLength(5)]
        public string SerieNotaFiscal { get; set; }

        [Column("TIPO_TRANSACAO")]
        [MaxLength(3)]
        public string TipoTransacao { get; set; }

        [Column("CONTADOR")]
        public int? Contador { get; set; }

        [Column("CONTATO")]
        public long? Contato { get; set; }

        [Column("FATOPERACAO")]
        public long? Fatoperacao { get; set; }

        [Column("ENTRADA_SAIDA")]
        public char? EntradaSaida { get; set; }
    }
}
