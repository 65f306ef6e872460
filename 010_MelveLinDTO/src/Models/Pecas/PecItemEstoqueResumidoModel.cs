/*
 * Flat summary of one stock item. It combines identification, pricing, tax and warehouse-location
 * values in one object, and only Empresa carries validation and column-mapping attributes.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Pecas
{
    public class PecItemEstoqueResumidoModel
    {
        /// <summary>
        /// Required plus Column("EMPRESA") ties this property to the EMPRESA column, and
        /// DataAnnotations validation checks its presence.
        /// </summary>
        [Required]
        [Column("EMPRESA")]
        public int Empresa { get; set; }
        public string CodigoFabricante { get; set; }
        public string Descricao { get; set; }
        public int CodigoInterno { get; set; }
        public int Grupo { get; set; }
        public int Categoria { get; set; }
        public int SubCategoria { get; set; }
        public string Marca { get; set; }
        public decimal PrecoPublico { get; set; }
        public int Atual { get; set; }
        /// <summary>
        /// Ncm, Cest and the tax bases and rates below are nullable, so an absent value reads as
        /// null instead of 0.
        /// </summary>
        public long? Ncm { get; set; }
        public decimal? BasePis { get; set; }
        public decimal? PisImp { get; set; }
        public decimal? BaseCofins { get; set; }
        public decimal? CofinsImp { get; set; }
        public decimal? ImpostoImportacao { get; set; }
        /// <summary>
        /// AliquotaIpi, unlike the other tax values, is a non-nullable decimal and defaults to 0
        /// when unset.
        /// </summary>
        public decimal AliquotaIpi { get; set; }
        public int TributacaoEntrada { get; set; }
        public string CodigoTributacaoEntrada { get; set; }
        public int TributacaoBonif { get; set; }
        public string CodigoTributacaoBonif { get; set; }
        public int TributacaoSaida { get; set; }
        public string CodigoTributacaoSaida { get; set; }
        public int? Cest { get; set; }
        public decimal? IndiceBeltaroEcommerce { get; set; }
        public string CodigoReferenciaFabrica { get; set; }
        public double? CustoReposicao { get; set; }
        /// <summary>
        /// The primary location uses non-nullable Rua, Estante and Numero, which default to 0,
        /// while the alternative location below uses nullable ints.
        /// </summary>
        public string Zona { get; set; }
        public int Rua { get; set; }
        public int Estante { get; set; }
        public string Prateleira { get; set; }
        public int Numero { get; set; }
        /// <summary>
        /// Every alternative-location field can be null, so a missing alternative location is
        /// distinguishable from location 0.
        /// </summary>
        public string ZonaAlternativa { get; set; }
        public int? RuaAlternativa { get; set; }
        public int? EstanteAlternativa { get; set; }
        public string PrateleiraAlternativa { get; set; }
        public int? NumeroAlternativo { get; set; }
    }
}
