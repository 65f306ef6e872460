/*
 * Builds a payment update from two sources. Each of the five key fields gets an Original value
 * from the identifying record and a current value from the new data. Every other field assigned
 * here comes only from the new data. The constructor's parameter types match NovosDadosRegistro
 * and IdentificadorRegistro of VeiPagamentoEstruturaUpdateModel, so that pair can be passed
 * straight in.
 */
namespace MelveLin.DTO.Requests.Veiculo;

public class VeiPagamentoUpdateModel : VeiPagamentoModel
{
    public int OriginalEmpresa { get; set; }
    public int OriginalRevenda { get; set; }
    public int OriginalProposta { get; set; }
    public int OriginalNegociacao { get; set; }
    public int OriginalNumeroPagamento { get; set; }

    /// <summary>
    /// Both arguments must be non-null because their properties are read directly. For example,
    /// registroOriginal.NumeroPagamento 3 and registroBase.NumeroPagamento 4 give
    /// OriginalNumeroPagamento 3 and NumeroPagamento 4, so a changed key keeps its old value
    /// alongside the new one.
    /// </summary>
    public VeiPagamentoUpdateModel(VeiPagamentoModel registroBase, VeiPagamentoBaseModel registroOriginal)
    {
        OriginalEmpresa = registroOriginal.Empresa;
        Empresa = registroBase.Empresa;

        OriginalRevenda = registroOriginal.Revenda;
        Revenda = registroBase.Revenda;

        OriginalProposta = registroOriginal.Proposta;
        Proposta = registroBase.Proposta;

        OriginalNegociacao = registroOriginal.Negociacao;
        Negociacao = registroBase.Negociacao;

        OriginalNumeroPagamento = registroOriginal.NumeroPagamento;
        NumeroPagamento = registroBase.NumeroPagamento;

        // From here on, values are taken only from registroBase, and registroOriginal contributes
        // nothing beyond the five key pairs above.
        UsuFinanceiro = registroBase.UsuFinanceiro;
        DtaAprFinanceiro = registroBase.DtaAprFinanceiro;
        Condicao = registroBase.Condicao;
        Recibo = registroBase.Recibo;
        Identificacao = registroBase.Identificacao;
        ValPagamento = registroBase.ValPagamento;
        Situacao = registroBase.Situacao;
        DtaVencimento = registroBase.DtaVencimento;
        DesPagamento = registroBase.DesPagamento;
        Titulo = registroBase.Titulo;
        Duplicata = registroBase.Duplicata;
        Cliente = registroBase.Cliente;
        Tipo = registroBase.Tipo;
        RevendaTitulo = registroBase.RevendaTitulo;
        IdentificacaoFord = registroBase.IdentificacaoFord;
        NroPac = registroBase.NroPac;
        EmpresaAvaliacao = registroBase.EmpresaAvaliacao;
        Avaliacao = registroBase.Avaliacao;
        UsadoCpEmpresa = registroBase.UsadoCpEmpresa;
        UsadoCpRevenda = registroBase.UsadoCpRevenda;
        UsadoCpTitulo = registroBase.UsadoCpTitulo;
        UsadoCpDuplicata = registroBase.UsadoCpDuplicata;
        UsadoCpCliente = registroBase.UsadoCpCliente;
        UsadoCpTipo = registroBase.UsadoCpTipo;
        ValTaxaAdicional = registroBase.ValTaxaAdicional;
        ValBasePiscofinsSt = registroBase.ValBasePiscofinsSt;
        ValPisSt = registroBase.ValPisSt;
        ValCofinsSt = registroBase.ValCofinsSt;
        ValBaseCsll = registroBase.ValBaseCsll;
        ValCsll = registroBase.ValCsll;
        FiIntegrado = registroBase.FiIntegrado;
        ValCustoTaxaCartao = registroBase.ValCustoTaxaCartao;
        ModalidadeSeq = registroBase.ModalidadeSeq;
        DtaVinculoAvaliacao = registroBase.DtaVinculoAvaliacao;
        DescontoAgregado = registroBase.DescontoAgregado;
    }
}
