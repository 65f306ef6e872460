/*
 * Maps a lifecycle filter row. Column attributes give the database column names, and several text
 * properties also carry Category values ArrayString or EnumType for code that reads those
 * attributes.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations.Schema;


namespace MelveLin.DTO.Models.Oficina
{
    public class FiltroOfiCicloVidaModel
    {
        [Column("EMPRESA")]
        public int Empresa { get; set; }
        [Column("ID")]
        public int? Id { get; set; }

        [Column("DESCRICAO")]
        public string Descricao { get; set; }

        [Category("ArrayString"), Column("SITUACOES")]
        public string Situacoes { get; set; }

        /// <summary>
        /// The property is MaosDeObra, but the column is MAOS_DE_OBRAS.
        /// </summary>
        [Category("ArrayString"), Column("MAOS_DE_OBRAS")]
        public string MaosDeObra { get; set; }

        [Category("ArrayString"), Column("MARCAS")]
        public string Marcas { get; set; }

        [Category("ArrayString"), Column("FAMILIAS")]
        public string Familias { get; set; }

        [Category("ArrayString"), Column("MODELOS")]
        public string Modelos { get; set; }
        
        [Column("VIGENCIA_INI")]
        public DateTime? VigenciaIni { get; set; }
        
        [Column("VIGENCIA_FIM")]
        public DateTime? VigenciaFim { get; set; }

        /// <summary>
        /// This property has no Column attribute, only the EnumType category.
        /// </summary>
        [Category("EnumType")]
        public int TipoCiclo { get; set; }
    }
}
