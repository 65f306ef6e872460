using MelveLin.Utils.Model;
using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Veiculo
{
    /// <summary>
    /// Colour row for one company. Column attributes bind each property to its table column and
    /// JsonProperty fixes the camelCase JSON names, so renaming a property changes neither mapping.
    /// </summary>
    public class CoresVeiculoModels
    {
        /// <summary>
        /// Empresa do Vendedor. {RECEBIDO DO USUARIO LOGADO}
        /// </summary>
        [Required]
        [Column("EMPRESA")]
        [JsonProperty(PropertyName = "empresa")]
        public int Empresa { get; set; }

        /// <summary>
        /// Código da Cor.
        /// </summary>
        [Required]
        [Column("COR")]
        [JsonProperty(PropertyName = "cor")]
        public string Cor { get; set; }

        /// <summary>
        /// Descrição da Cor.
        /// </summary>
        [Required]
        [Column("DES_COR")]
        [JsonProperty(PropertyName = "desCor")]
        public string DesCor { get; set; }

        /// <summary>
        /// Nulo - Não ocultar o registro/Aparece normalmente na LOOKUP de seleção.
        /// S - Ocultar o registro/Não acaba aparecendo na LOOKUP de seleção.
        /// </summary>
        [Column("OCULTAR_REGISTRO")]
        [JsonProperty(PropertyName = "ocultarRegistro")]
        public string OcultarRegistro { get; set; }

        /// <summary>
        /// Código para integração com o MMC.
        /// </summary>
        [Column("CODIGO_ESTOQUEVEIC_MMC")]
        [JsonProperty(PropertyName = "codigoEstoqueVeiculoMMC")]
        public string CodigoEstoqueVeiculoMMC { get; set; }

        /// <summary>
        /// Código da Cor do Modelo para o Denatran.
        /// </summary>
        [Column("COR_DENATRAN")]
        [JsonProperty(PropertyName = "corDenatran")]
        public string CorDenatran { get; set; }

        /// <summary>
        /// Código da Cor de acordo com a API da ICarros.
        /// </summary>
        [Column("ID_ICARROS")]
        [JsonProperty(PropertyName = "idICarros")]
        public int? IdICarros { get; set; }

        /// <summary>
        /// Informa se a pintura pode ser: [B = Brilhante / M = Metálica / P = Perolizada]
        /// </summary>
        [Column("TIPO_PINTURA")]
        [JsonProperty(PropertyName = "tipoPintura")]
        public char? TipoPintura { get; set; }
    }

    /// <summary>
    /// Carries only the company; any other per-request colour data would have to be added here.
    /// </summary>
    public class CoresVeiculosDadosAdicionais
    {
        /// <summary>
        /// Company code of the colour records the request applies to.
        /// </summary>
        public int Empresa { get; set; }
    }

    /// <summary>
    /// Search criteria for colours. Each attribute names the aliased column ("C." prefix) that the
    /// paging filter binds the value to, so the alias must match the query that uses this filter.
    /// </summary>
    public class FiltroCoresVeiculos
    {
        /// <summary>
        /// Código da Cor.
        /// </summary>
        [SQLPaginacaoFiltroAttribute("C.COR")]
        public string Cor { get; set; }

        /// <summary>
        /// Descrição da Cor.
        /// </summary>
        [SQLPaginacaoFiltroAttribute("C.DES_COR")]
        public string DesCor { get; set; }

        /// <summary>
        /// Nulo - Não ocultar o registro/Aparece normalmente na LOOKUP de seleção.
        /// S - Ocultar o registro/Não acaba aparecendo na LOOKUP de seleção.
        /// </summary>
        [SQLPaginacaoFiltroAttribute("C.OCULTAR_REGISTRO")]
        public string OcultarRegistro { get; set; }

        /// <summary>
        /// Código para integração com o MMC.
        /// </summary>
        [SQLPaginacaoFiltroAttribute("C.CODIGO_ESTOQUEVEIC_MMC")]
        public string CodigoEstoqueVeiculoMMC { get; set; }

        /// <summary>
        /// Código da Cor do Modelo para o Denatran.
        /// </summary>
        [SQLPaginacaoFiltroAttribute("C.COR_DENATRAN")]
        public string CorDenatran { get; set; }

        /// <summary>
        /// Código da Cor de acordo com a API da ICarros.
        /// </summary>
        [SQLPaginacaoFiltroAttribute("C.ID_ICARROS")]
        public int? IdICarros { get; set; }

        /// <summary>
        /// Informa se a pintura pode ser: [B = Brilhante / M = Metálica / P = Perolizada]
        /// </summary>
        [SQLPaginacaoFiltroAttribute("C.TIPO_PINTURA")]
        public char? TipoPintura { get; set; }
    }
}
