using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.CRM
{
    /// <summary>
    /// Links a traffic origin to one department of a dealer. The key is company, dealer, origin and
    /// department.
    /// </summary>
    public class CacOrigemTrafegoDeptBaseModel
    {
        /// <summary>
        /// Código da empresa
        /// </summary>
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        /// <summary>
        /// Código Da revenda
        /// </summary>
        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        [Column("REVENDA")]
        public int Revenda { get; set; }

        /// <summary>
        /// Codigo da Origem de Trafego
        /// </summary>
        [Required]
        [Range(0, 9999, ErrorMessage = "Campo pode ter no máximo de 4 digitos")]
        [Column("ORIGEM_TRAFEGO")]
        public int OrigemTrafego { get; set; }

        /// <summary>
        /// Código Departamento
        /// </summary>
        [Required]
        [Range(0, 999, ErrorMessage = "Campo pode ter no máximo de 3 digitos")]
        [Column("DEPARTAMENTO")]
        public int Departamento { get; set; }
    }

    /// <summary>
    /// Same key as CacOrigemTrafegoDeptBaseModel, but the departments come together in a single
    /// string (ListaDepartamento) instead of one int per row.
    /// </summary>
    public class ListaCacOrigemTrafegoDeptModel
    {
        /// <summary>
        /// Código da empresa
        /// </summary>
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        /// <summary>
        /// Código Da revenda
        /// </summary>
        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        [Column("REVENDA")]
        public int Revenda { get; set; }

        /// <summary>
        /// Codigo da Origem de Trafego
        /// </summary>
        [Required]
        [Range(0, 9999, ErrorMessage = "Campo pode ter no máximo de 4 digitos")]
        [Column("ORIGEM_TRAFEGO")]
        public int OrigemTrafego { get; set; }

        /// <summary>
        /// Código Departamento
        /// </summary>        
        public string ListaDepartamento { get; set; }
    }

    /// <summary>
    /// Key of a traffic origin. It is scoped by company only, with no dealer.
    /// </summary>
    public class CacOrigemTrafegoBaseModel
    {
        /// <summary>
        /// Código da empresa
        /// </summary>
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        /// <summary>
        /// Codigo da Origem de Trafego
        /// </summary>
        [Required]
        [Range(0, 9999, ErrorMessage = "Campo pode ter no máximo de 4 digitos")]
        [Column("ORIGEM_TRAFEGO")]
        public int OrigemTrafego { get; set; }
    }

    /// <summary>
    /// A full traffic-origin record. Only DesOrigemTrafego is required beyond the key. The external
    /// codes, flags, media fields and validity dates may all be null.
    /// </summary>
    public class OrigemTrafegoModel : CacOrigemTrafegoBaseModel
    {
        /// <summary>
        /// Descrição da Origem de Tráfego.
        /// </summary>
        [Required]
        [MaxLength(30)]
        [Column("DES_ORIGEM_TRAFEGO")]
        public string DesOrigemTrafego { get; set; }

        /// <summary>
        /// Código da Origem H3S
        /// </summary>
        [Column("CODIGO_H3S")]
        public int? CodigoH3s { get; set; }

        /// <summary>
        /// Código da Origem MyLORNEREN
        /// </summary>
        [Column("CODIGO_MYHONDA")]
        public int? CodigoMyhonda { get; set; }

        /// <summary>
        /// Número da entrada de chamada
        /// </summary>
        [MaxLength(20)]
        [Column("NUMERO_ENTRADA_CHAMADA")]
        public string NumeroEntradaChamada { get; set; }

        /// <summary>
        /// Inativo nas consultas
        /// </summary>
        [Column("INATIVO_CONSULTAS")]
        public char? InativoConsultas { get; set; }

        /// <summary>
        /// A: Ativo, P: Passivo
        /// </summary>
        [Column("ATIVO_PASSIVO")]
        public char? AtivoPassivo { get; set; }

        /// <summary>
        /// Tipo de mídia
        /// </summary>
        [MaxLength(2)]
        [Column("TIPO_MIDIA")]
        public string TipoMidia { get; set; }

        /// <summary>
        /// Sufixo de mídia
        /// </summary>       
        [MaxLength(2)]
        [Column("SUFIXO_MIDIA")]
        public string SufixoMidia { get; set; }

        /// <summary>
        /// Data inicial
        /// </summary>
        [Column("DTA_INICIAL")]
        public DateTime? DtaInicial { get; set; }

        /// <summary>
        /// Data final
        /// </summary>
        [Column("DTA_FINAL")]
        public DateTime? DtaFinal { get; set; }
    }
}
