using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina
{
    /// <summary>
    /// Invoice data for aggregate/disaggregate operations. The Range limits set digit counts:
    /// Empresa up to 6 digits, Revenda up to 2, NumeroNotaFiscal up to 12, Contador up to 5.
    /// </summary>
    public class OfiAgregaDesagregaAux
    {
        /// <summary>
        /// Identifica empresa VRP
        /// </summary>
        /// <example>2</example>
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        public int EmpresaVRP { get; set; }
        /// <summary>
        /// Nota fiscal de entrada. Se possui, recebe o número da revenda da nota,
        /// Se não possui nota, recebe nulo.
        /// </summary>
        /// <example>0</example>
        public int? RevendaNFEntrada { get; set; }
        /// <summary>
        /// Nota fiscal de entrada. Se possui, recebe o número do contato da nota,
        /// Se não possui nota, recebe nulo.
        /// </summary>
        /// <example>0</example>
        public long? ContatoNFEntrada { get; set; }
        /// <summary>
        /// Identificação da empresa
        /// </summary>
        /// <example>2</example>
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        public int Empresa { get; set; }
        /// <summary>
        /// Iddentifica revenda
        /// </summary>
        /// <example>2</example>
        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        public int Revenda { get; set; }
        /// <summary>
        /// Número da nota fiscal
        /// </summary>
        /// <example>0</example>
        [Required]
        [Range(0, 999999999999, ErrorMessage = "Campo pode ter no máximo de 12 digitos")]
        public long NumeroNotaFiscal { get; set; }
        /// <summary>
        /// Série da nota fiscal
        /// </summary>
        /// <example>4</example>
        [Required]
        [MaxLength(5)]
        public string SerieNotaFiscal { get; set; }
        /// <summary>
        /// identifica o tipo de trasação da nota fiscal
        /// </summary>
        /// <returns>EME, TGA, TIN, TRE</returns>
        [Required]
        [MaxLength(3)]
        public string TipoTransacao { get; set; }
        /// <summary>
        /// Se possui nota fiscal, recebe o campo contador da linha da tabela
        /// NFE_IDENTFICADOR na consulta com filtro de empresa, revenda, contato e serie
        /// Se não possui nota fiscal, recebe 0
        /// </summary>
        /// <example>0</example>
        [Required]
        [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
        public int Contador { get; set; }
        /// <summary>
        /// Identifica operação fiscal
        /// </summary>
        /// <example>0</example>
        public int? FatOperacao { get; set; }
        /// <summary>
        /// Identifica a condição da nota fiscal.
        /// Recebe CondicaoArray[8]
        /// </summary>
        /// <example>2</example>
        public int? CondicaoNFDesagrega { get; set; }
    }
}
