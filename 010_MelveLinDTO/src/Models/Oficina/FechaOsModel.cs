/*
 * Holds the inputs for closing a service order and the flat shape of one order line.
 * FechaOsParametrosModel bundles the parameter and data blocks declared in this namespace:
 * department, dealer, workshop, order, customer, two legal-entity slots, service call, taxes, plus
 * a GerUsuarioRevenda. FechaOsItensOsModel is a single row with quantity, price, discount and tax
 * amounts. Both types are plain settable properties with no logic, so nothing checks that the
 * blocks belong to the same order or that line totals add up.
 */
using MelveLin.DTO.Models.Geral;

namespace MelveLin.DTO.Models.Oficina
{
    public class FechaOsParametrosModel
    {
        public FechaOsParametrosRevendaModel Revenda { get; set; }
        public FechaOsOfiParametroModel Oficina { get; set; }
        public FechaOsOfiOrdemServicoModel OrdemServico { get; set; }
        public FechaOsParametroDepartamentoModel Departamento { get; set; }
        public FechaOsDadosClienteNfModel Cliente { get; set; }
        /// <summary>
        /// PessoaJuridicaNf and PessoaJuridicaNfSer share the type FechaOsDadosPessoaJuridicaModel,
        /// so any change to that type changes what both slots carry.
        /// </summary>
        public FechaOsDadosPessoaJuridicaModel PessoaJuridicaNf { get; set; }
        public FechaOsDadosPessoaJuridicaModel PessoaJuridicaNfSer { get; set; }
        public FechaOsDadosOfiAtendimentoModel Atendimento { get; set; }
        public GerUsuarioRevenda UsuarioRevenda { get; set; }
        public FechaOsDadosImpostosModel Impostos { get; set; }
    }

    /// <summary>
    /// Tipo, AcrescimoDesconto, SomaIcmsRetido and CalcIcmsRetidoSemSomarnf are non-nullable chars
    /// and read '\0' when never assigned. TipoServicoOs is char? and stays null, so code that reads
    /// these fields must handle both kinds of empty value.
    /// </summary>
    public class FechaOsItensOsModel
    {
        public int Lancamento { get; set; }
        public char Tipo { get; set; }
        public int Codigo { get; set; }
        public char? TipoServicoOs { get; set; }
        public string TipoServico { get; set; }
        public string CodItem { get; set; }
        public string DesItem { get; set; }
        public decimal Qtde { get; set; }
        public decimal ValUnitario { get; set; }
        public decimal PerDesconto { get; set; }
        public decimal ValDesconto { get; set; }
        public decimal ValIcmsComoDesconto { get; set; }
        public string Substituicao { get; set; }
        public decimal PctPisImporta { get; set; }
        public decimal PctCofinsImporta { get; set; }
        public decimal AliquotaIpi { get; set; }
        public decimal ValIpi { get; set; }
        public decimal ValTotal { get; set; }
        public char AcrescimoDesconto { get; set; }
        public int PoliticaPreco { get; set; }
        public decimal ValFranquia { get; set; }
        public decimal ValBaseIssqnRetido { get; set; }
        public decimal ValIssRetido { get; set; }
        public decimal ValBaseInssRetido { get; set; }
        public decimal ValInssRetido { get; set; }
        public int CodigoTributacao { get; set; }
        public decimal ValDescontoIrrf { get; set; }
        public decimal ValRetencaoPis { get; set; }
        public decimal ValRetencaoCofins { get; set; }
        public decimal ValBcFcp { get; set; }
        public decimal AliqIcmsCombPobre { get; set; }
        public decimal ValFrete { get; set; }
        public decimal ValSeguro { get; set; }
        public decimal ValEmbalagem { get; set; }
        public decimal ValEncargosFinanceiros { get; set; }
        public decimal ValIcmsRetido { get; set; }
        public decimal BaseIcmsRetido { get; set; }
        public char SomaIcmsRetido { get; set; }
        public char CalcIcmsRetidoSemSomarnf { get; set; }
        public decimal ValIcmsCombPobreza { get; set; }
        public decimal ValBcfcpSt { get; set; }
        public decimal AliqFcpSt { get; set; }
        public decimal ValFcpSt { get; set; }
        /// <summary>
        /// PosicaoFiscal is long?, as it is in FechaOsPecasOsModel, so values beyond int range fit
        /// and an absent value stays null.
        /// </summary>
        public long? PosicaoFiscal { get; set; }
    }
}
