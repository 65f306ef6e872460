/*
 * Defines package shapes: a priced package per model year keyed on seven fields including the
 * issue date, a column-mapped package keyed by Empresa and Pacote, and a selection filter.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Veiculo
{
    public class VeiPacoteAnoModel
    {
        [Key]
        public int Empresa { get; set; }
        [Key]
        public string Pacote { get; set; }
        [Key]
        public int AnoModelo { get; set; }
        [Key]
        public string VersaoVeiculo { get; set; }
        [Key]
        public string TipoPintura { get; set; }
        [Key]
        public string TipoPreco { get; set; }
        [Key]
        public DateTime DataEmissao { get; set; }


        /// <summary>
        /// DataValidade and ValPacote sit outside the key, so two rows differing only in
        /// DataEmissao count as distinct.
        /// </summary>
        public DateTime DataValidade { get; set; }
        public decimal ValPacote { get; set; }
    }

    public class VeiPacoteModel
    {

        [Key]
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        [Key]
        [Column("PACOTE")]
        public string Pacote { get; set; }

        [Column("MODELO")]
        public string Modelo { get; set; }

        [Column("DES_PACOTE")]
        public string Des_Pacote { get; set; }

        [Column("VAL_PACOTE")]
        public decimal Val_Pacote { get; set; }
    }

    public class FiltroSelRegVeiPacote
    {
        /// <summary>
        /// Empresa is a string here, unlike the int used elsewhere, so this type neither
        /// range-checks nor parses it.
        /// </summary>
        public string Empresa { get; set; }
        public string Selecionados { get; set; }
    }

}
