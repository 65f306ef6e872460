/*
 * Defines the service-order load through two data types. The request adds an opening-date range to
 * the shared filters. The flat row holds an order's header, the staff who opened and cancelled it,
 * its invoice, customer and vehicle, one service with its executing employee, one part, and the
 * order totals. Neither type has behaviour, so unset nullable fields are null and unset value
 * fields are 0 or DateTime.MinValue.
 */
using System;

namespace MelveLin.DTO.Models.Fabrica.Renault
{
    /// <summary>
    /// Both dates are non-nullable, so an unset range starts and ends at DateTime.MinValue.
    /// </summary>
    public class PlrApiCargaOrdemServicoRequest : PlrApiCargaRequestModel
    {
        public DateTime DataAberturaInicio { get; set; }
        public DateTime DataAberturaFinal { get; set; }
    }

    /// <summary>
    /// Field groups are marked by prefix (Funcionario*, NotasFiscais*, Cliente*, Veiculo*,
    /// Servicos*, Produtos*); most fields are nullable, so a row can leave a whole group empty.
    /// </summary>
    public class PlrApiCargaOrdemServicoModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int ConcessionariaId { get; set; }
        public int FilialId { get; set; }
        public string TipoOrdemServico { get; set; }
        /// <summary>
        /// Non-nullable, unlike most fields here, so it reads 0 when unset.
        /// </summary>
        public int  NumeroOrdemServico { get; set; }
        public string FuncionarioAberturaCpfCnpj { get; set; }
        public string FuncionarioAberturaNome { get; set; }
        public Int32? FuncionarioAberturaTipoPessoa { get; set; }
        public string FuncionarioAberturaCargo { get; set; }
        public string FuncionarioCancelamentoCpfCnpj { get; set; }
        public string FuncionarioCancelamentoNome { get; set; }
        public Int32? FuncionarioCancelamentoTipoPessoa { get; set; }
        public string FuncionarioCancelamentoCargo { get; set; }
        public DateTime? DataAbertura { get; set; }
        public DateTime? DataFechamento { get; set; }
        public DateTime? DataCancelamento { get; set; }
        public Int32? NotasFiscaisNumero { get; set; }
        public string NotasFiscaisSerie { get; set; }
        public DateTime? NotasFiscaisDataFaturamento { get; set; }
        public DateTime? NotasFiscaisDataCancelamento { get; set; }
        public string NotasFiscaisStatus { get; set; }
        public string NotasFiscaisTipo { get; set; }
        public decimal? NotasFiscaisTotal { get; set; }
        public string ClienteCpfCnpj { get; set; }
        public string ClienteNome { get; set; }
        public Int32? ClienteTipoPessoa { get; set; }
        public string VeiculoChassi{ get; set; }
        public string VeiculoCodigoExterno { get; set; }
        public string VeiculoMarca { get; set; }
        public string VeiculoModelo { get; set; }
        public Int32? VeiculoAnoFabricacao { get; set; }
        public Int32? VeiculoAnoModelo { get; set; }
        public string VeiculoDescricao { get; set; }
        public string VeiculoPlaca { get; set; }
        /// <summary>
        /// Nullable service entry number, which is null when unset.
        /// </summary>
        public Int32? NroLancamentoServico { get; set; }
        public string ServicosCodigo { get; set; }
        public string ServicosDescricao { get; set; }
        /// <summary>
        /// A decimal, so a service quantity can be fractional, unlike the Int32 ProdutosQuantidade.
        /// </summary>
        public decimal? ServicosQuantidade { get; set; }
        public decimal? ServicosValorUnitario { get; set; }
        public decimal? ServicosValorTotalBruto { get; set; }
        public decimal? ServicosValorDesconto { get; set; }
        public decimal? ServicosValorCustoMedio { get; set; }
        public decimal? ServicosValorImpostos { get; set; }
        public decimal? ServicosValorTotalLiquido { get; set; }
        public Int32? ServicosNumeroNota { get; set; }
        public string ServicosSerieNota { get; set; }
        public string FuncionarioExecutantesCpfCnpj { get; set; }
        public string FuncionarioExecutantesNome { get; set; }
        public Int32? FuncionarioExecutantesTipoPessoa { get; set; }
        public string FuncionarioExecutantesCargo { get; set; }
        /// <summary>
        /// The only non-nullable number in the service and executing-employee group, so it is 0
        /// when unset.
        /// </summary>
        public double FuncionarioExecutantesTempoTrabalhado{ get; set; }
        public Int32? NroLancamentoPeca { get; set; }
        public string ProdutosCodigo { get; set; }
        public string ProdutosDescricao { get; set; }
        public Int32? ProdutosQuantidade { get; set; }
        public decimal? ProdutosValorUnitario { get; set; }
        public decimal? ProdutosValorTotalBruto { get; set; }
        public decimal? ProdutosValorDesconto { get; set; }
        public decimal? ProdutosValorCustoMedio { get; set; }
        public decimal? ProdutosValorImpostos { get; set; }
        public decimal? ProdutosValorTotalLiquido  {get;set;}
        public Int32? ProdutosNumeroNota { get; set; }
        public string ProdutosSerieNota { get; set; }
        /// <summary>
        /// A free string, null when unset.
        /// </summary>
        public string CodigoControlePrisma { get; set; }
        public string MotivoCancelamento { get; set; }
        public string StatusOrdemServico { get; set; }
        /// <summary>
        /// Order-level totals, held apart from the per-service and per-part values above.
        /// </summary>
        public decimal? ValorTotalBruto { get; set; }
        public decimal? ValorDesconto { get; set; }
        public decimal? ValorImpostos { get; set; }
        public decimal? ValorTotalLiquido { get; set; }
    }
}
