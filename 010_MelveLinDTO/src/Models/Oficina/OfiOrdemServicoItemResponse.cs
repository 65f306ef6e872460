/*
 * Shapes one result row of a service-order search. The base class carries codes, statuses, values
 * for each service kind, due dates and authorisers. The derived class adds six dates in string
 * form. Every base member except CodigoEmpresa and CodigoRevenda is nullable, so a missing value
 * stays null instead of becoming 0.
 */
using Newtonsoft.Json;
using System;

namespace MelveLin.DTO.Models.Oficina
{
    /// <summary>
    /// The dates added here are strings, unlike the DateTime? dates of the base, and their text
    /// format is not set in this class.
    /// </summary>
    public class OfiOrdemServicoItemResponse : OfiOrdemServicoItemResponseBase
    {
        public string DataEmissao { get; set; }
        public string DataEncerramento { get; set; }
        public string DatafinalServicoExterno { get; set; }
        public string DatafinalServicoInterno { get; set; }
        public string DatafinalServicoGarantia { get; set; }
        public string DataFinalServicoRevisao { get; set; }
    }

    public class OfiOrdemServicoItemResponseBase
    {
        /// <summary>
        /// CodigoEmpresa and CodigoRevenda are the only non-nullable members and read 0 when not
        /// filled.
        /// </summary>
        public int CodigoEmpresa { get; set; }
        public int CodigoRevenda { get; set; }
        public string? PossuiContrato { get; set; }
        public int? NumeroOS { get; set; }
        public int? SituacaoOS { get; set; }
        public string? SituacaoLancamento { get; set; }
        public DateTime? DataFinalFranquia { get; set; }
        public int? Kilometragem { get; set; }
        public long? CodigoContato { get; set; }
        public string? Placa { get; set; }
        public string? Chassi { get; set; }
        public int? CodigoClienteEmissaoNF { get; set; }
        public int? CodigoSeguradora { get; set; }
        public int? CodigoClienteFaturamento { get; set; }
        public int? CodigoDepartamento { get; set; }
        public int? CodigoPoliticaPreco { get; set; }
        public int? CodigoCliente { get; set; }
        public int? CodigoClienteEmissaoNFServicos { get; set; }
        public int? CodigoClienteFaturamentoServicos { get; set; }
        public string? NomeCliente { get; set; }
        public string? SituacaoServicoExterno { get; set; }
        /// <summary>
        /// ServicoExterno is a string, while the internal, warranty and revision service members
        /// are int?.
        /// </summary>
        public string? ServicoExterno { get; set; }
        public string? SituacaoServicoInterno { get; set; }
        public int? ServicoInterno { get; set; }
        public string? SituacaoServicoGarantia { get; set; }
        public int? ServicoGarantia { get; set; }
        public string? SituacaoServicoRevisao { get; set; }
        public int? ServicoRevisao { get; set; }
        /// <summary>
        /// Franchise values come as base, discount and discounted result. Nothing here derives the
        /// third from the other two, so 1000 and 100 give 900 only if that value is set.
        /// </summary>
        public decimal? ValorFranquiaSeguro { get; set; }
        public decimal? ValorDescontoFranquiaSeguro { get; set; }
        public decimal? ValorFranquiaSeguroComDesconto { get; set; }
        /// <summary>
        /// Each service kind has a total plus parts and labour values. The class does not add them
        /// up, so ValorExterno is not computed from ValorExternoPecas and ValorExternoServicos.
        /// </summary>
        public decimal? ValorExterno { get; set; }
        public decimal? ValorExternoPecas { get; set; }
        public decimal? ValorExternoServicos { get; set; }
        public decimal? ValorInterno { get; set; }
        public decimal? ValorInternoPecas { get; set; }
        public decimal? ValorInternoServicos { get; set; }
        public decimal? ValorRevisao { get; set; }
        public decimal? ValorRevisaoPecas { get; set; }
        public decimal? ValorRevisaoServicos { get; set; }
        public decimal? ValorGarantia { get; set; }
        public decimal? ValorGarantiaPecas { get; set; }
        public decimal? ValorGarantiaServicos { get; set; }
        public decimal? ValorTotalPecas { get; set; }
        public decimal? ValorTotalServicos { get; set; }
        public decimal? SubTotal { get; set; }
        public decimal? TotalLiquido { get; set; }
        public int? Dias { get; set; }
        public string? DescricaoCategoria { get; set; }
        /// <summary>
        /// Due date and authoriser login come in pairs for each service kind, with a fifth pair for
        /// PMSScania.
        /// </summary>
        public DateTime? DataVencimentoOSServicoExterno { get; set; }
        public string? NomeLoginUsuarioAutorizanteExterno { get; set; }
        public DateTime? DataVencimentoOSServicoInterno { get; set; }
        public string? NomeLoginUsuarioAutorizanteInterno { get; set; }
        public DateTime? DataVencimentoOSServicoGarantia { get; set; }
        public string? NomeLoginUsuarioAutorizanteGarantia { get; set; }
        public DateTime? DataVencimentoOSServicoRevisaoServico { get; set; }
        public string? NomeLoginUsuarioAutorizanteRevisaoServico { get; set; }
        public DateTime? DataVencimentoOSServicoPMSScania { get; set; }
        public string? NomeLoginUsuarioAutorizantePMSScania { get; set; }
        public string? DescricaoModeloVeiculo { get; set; }
        public string? MarcaVeiculo { get; set; }
        /// <summary>
        /// AgregaDesagrega is a single nullable char.
        /// </summary>
        public char? AgregaDesagrega { get; set; }
    }


}
