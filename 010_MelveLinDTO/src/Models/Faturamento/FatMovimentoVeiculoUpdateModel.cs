/*
 * Builds one update object for a vehicle movement record from two inputs: the new values and the
 * key the record had. The constructor copies the seven key values of registroOriginal into the
 * Original properties. It copies every other value, including the new key, from registroBase into
 * the inherited properties, so one object carries both the old key and the full new row. It is the
 * only constructor, so the type cannot be created empty.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Xml.Serialization;

namespace MelveLin.DTO.Models.Faturamento
{
    /// <summary>
    /// Inherits the data properties of FatMovimentoVeiculoModel and adds one Original copy for each
    /// of the seven key values.
    /// </summary>
    public class FatMovimentoVeiculoUpdateModel : FatMovimentoVeiculoModel
    {
        /// <summary>
        /// Original properties keep the key values from before the change; if NumeroNotaFiscal goes
        /// from 100 to 101, OriginalNumeroNotaFiscal stays 100 while NumeroNotaFiscal becomes 101.
        /// </summary>
        public int OriginalEmpresa { get; set; }
        public int OriginalRevenda { get; set; }
        public long OriginalNumeroNotaFiscal { get; set; }
        public string OriginalSerieNotaFiscal { get; set; }
        public int OriginalContador { get; set; }
        public string OriginalTipoTransacao { get; set; }
        public int OriginalOrdem { get; set; }

        /// <summary>
        /// Its parameter types match the NovosDadosRegistro and IdentificadorRegistro properties of
        /// FatMovimentoVeiculoEstruturaUpdateModel, so that wrapper's two halves can be passed in
        /// directly. A null argument throws NullReferenceException at its first dereference:
        /// registroOriginal on the first line, registroBase on the second.
        /// </summary>
        public FatMovimentoVeiculoUpdateModel(FatMovimentoVeiculoModel registroBase, FatMovimentoVeiculoBaseModel registroOriginal)
        {
            // Key fields are copied in pairs, the old value from registroOriginal and then the new
            // value from registroBase; the two are equal when that part of the key is unchanged.
            this.OriginalEmpresa = registroOriginal.Empresa;
            // Empresa and Revenda come from the new data even when registroOriginal holds
            // different ones, and nothing here requires the two records to agree.
            this.Empresa = registroBase.Empresa;
            this.OriginalRevenda = registroOriginal.Revenda;
            this.Revenda = registroBase.Revenda;
            this.OriginalNumeroNotaFiscal = registroOriginal.NumeroNotaFiscal;
            this.NumeroNotaFiscal = registroBase.NumeroNotaFiscal;
            this.OriginalSerieNotaFiscal = registroOriginal.SerieNotaFiscal;
            this.SerieNotaFiscal = registroBase.SerieNotaFiscal;
            this.OriginalContador = registroOriginal.Contador;
            this.Contador = registroBase.Contador;
            this.OriginalTipoTransacao = registroOriginal.TipoTransacao;
            this.TipoTransacao = registroBase.TipoTransacao;
            this.OriginalOrdem = registroOriginal.Ordem;
            this.Ordem = registroBase.Ordem;
            // From here on only registroBase is read, so the tax, value and other non-key fields
            // have no Original copy and their earlier values are not kept.
            this.ValTotal = registroBase.ValTotal;
            this.ValCusto = registroBase.ValCusto;
            this.Veiculo = registroBase.Veiculo;
            this.CodfiscalOperacao = registroBase.CodfiscalOperacao;
            this.ValOpcionais = registroBase.ValOpcionais;
            this.ValDesconto = registroBase.ValDesconto;
            this.ValFrete = registroBase.ValFrete;
            this.ValSeguro = registroBase.ValSeguro;
            this.ValIcms = registroBase.ValIcms;
            this.ValIcmsRetido = registroBase.ValIcmsRetido;
            this.ValIpi = registroBase.ValIpi;
            this.ValDeveria = registroBase.ValDeveria;
            this.ValBasePisSubtributaria = registroBase.ValBasePisSubtributaria;
            this.ValPisSubtributaria = registroBase.ValPisSubtributaria;
            this.ValBaseIcmsRetido = registroBase.ValBaseIcmsRetido;
            this.ValBaseCofinsSubtributaria = registroBase.ValBaseCofinsSubtributaria;
            this.ValCofinsSubtributaria = registroBase.ValCofinsSubtributaria;
            this.ValBasePis = registroBase.ValBasePis;
            this.ValBaseCofins = registroBase.ValBaseCofins;
            this.ValBaseIcms = registroBase.ValBaseIcms;
            this.ValPis = registroBase.ValPis;
            this.ValCofins = registroBase.ValCofins;
            this.AliquotaIcms = registroBase.AliquotaIcms;
            this.ValBonificacaoVeiculo = registroBase.ValBonificacaoVeiculo;
            this.ValIsento = registroBase.ValIsento;
            this.ValOutrosIcms = registroBase.ValOutrosIcms;
            this.ValBaseIpi = registroBase.ValBaseIpi;
            this.SituacaoAnterior = registroBase.SituacaoAnterior;
            this.RevendaOrigemAnterior = registroBase.RevendaOrigemAnterior;
            this.ValEncargosFinanceiros = registroBase.ValEncargosFinanceiros;
            this.BcOperPropria = registroBase.BcOperPropria;
            this.PlanoCapitalizacao = registroBase.PlanoCapitalizacao;
            this.ValIcmsFreteSeguro = registroBase.ValIcmsFreteSeguro;
            this.BaseIcmsAuxOutros = registroBase.BaseIcmsAuxOutros;
            this.ValorIcmsAuxOutros = registroBase.ValorIcmsAuxOutros;
            this.AliqIcmsAuxOutros = registroBase.AliqIcmsAuxOutros;
            this.ValIssRetido = registroBase.ValIssRetido;
            this.AliquotaIssqn = registroBase.AliquotaIssqn;
            this.ValDespAduaneira = registroBase.ValDespAduaneira;
            this.ValServicoComander = registroBase.ValServicoComander;
            this.ImpostoImportacao = registroBase.ImpostoImportacao;
            this.BaseIcmsFsee = registroBase.BaseIcmsFsee;
            this.ValIsentoFsee = registroBase.ValIsentoFsee;
            this.ValOutrosFsee = registroBase.ValOutrosFsee;
            this.ValIcmsFretePf = registroBase.ValIcmsFretePf;
            this.CodtributacaoVeiculo = registroBase.CodtributacaoVeiculo;
            this.IcmsDesonerado = registroBase.IcmsDesonerado;
            this.ValBaseMajoracaoCofins = registroBase.ValBaseMajoracaoCofins;
            this.ValMajoracaoCofins = registroBase.ValMajoracaoCofins;
            this.ValAfrmm = registroBase.ValAfrmm;
            this.ValIcmsPartilUfRem = registroBase.ValIcmsPartilUfRem;
            this.ValIcmsPartilUfDest = registroBase.ValIcmsPartilUfDest;
            this.ValIcmsCombPobreza = registroBase.ValIcmsCombPobreza;
            this.AliqIcmsUfDestino = registroBase.AliqIcmsUfDestino;
            this.AliqIcmsUfEnvolvi = registroBase.AliqIcmsUfEnvolvi;
            this.AliqIcmsCombPobre = registroBase.AliqIcmsCombPobre;
            this.ValBcicmsUfDest = registroBase.ValBcicmsUfDest;
            this.ValBasePcc = registroBase.ValBasePcc;
            this.ValCsll = registroBase.ValCsll;
            this.ValDescontoIrrf = registroBase.ValDescontoIrrf;
            this.OrdemCompraCliente = registroBase.OrdemCompraCliente;
            this.IdRequisicaoVenda = registroBase.IdRequisicaoVenda;
            this.PendenteIca = registroBase.PendenteIca;
            this.ValBcFcp = registroBase.ValBcFcp;
            this.ValBcfcpSt = registroBase.ValBcfcpSt;
            this.AliqFcpSt = registroBase.AliqFcpSt;
            this.ValFcpSt = registroBase.ValFcpSt;
            this.BasePisFretePf = registroBase.BasePisFretePf;
            this.ValPisFretePf = registroBase.ValPisFretePf;
            this.BaseCofinsFretePf = registroBase.BaseCofinsFretePf;
            this.ValCofinsFretePf = registroBase.ValCofinsFretePf;
            this.ValIcmsDiferido = registroBase.ValIcmsDiferido;
            this.DiferencaIcmsReduzido = registroBase.DiferencaIcmsReduzido;
            this.PctPis = registroBase.PctPis;
            this.PctCofins = registroBase.PctCofins;
            this.AliqIcmsRetido = registroBase.AliqIcmsRetido;
            this.CodBenefFiscal = registroBase.CodBenefFiscal;
            this.BaseIcmsRetUltCompra = registroBase.BaseIcmsRetUltCompra;
            this.ValIcmsRetUltCompra = registroBase.ValIcmsRetUltCompra;
            this.AliqIcmsRetUltCompra = registroBase.AliqIcmsRetUltCompra;
            this.BaseIcmsUltCompra = registroBase.BaseIcmsUltCompra;
            this.ValIcmsUltCompra = registroBase.ValIcmsUltCompra;
            this.AliqIcmsUltCompra = registroBase.AliqIcmsUltCompra;
            this.AliquotaDiferencaIcms = registroBase.AliquotaDiferencaIcms;
            this.BaseIcmsretArecolher = registroBase.BaseIcmsretArecolher;
            this.AliqIcmsretArecolher = registroBase.AliqIcmsretArecolher;
            this.ValorIcmsretArecolher = registroBase.ValorIcmsretArecolher;
            this.TemIcmsretArecolher = registroBase.TemIcmsretArecolher;
            this.ValBasePisSemIcms = registroBase.ValBasePisSemIcms;
            this.ValPisSemIcms = registroBase.ValPisSemIcms;
            this.ValBaseCofinsSemIcms = registroBase.ValBaseCofinsSemIcms;
            this.ValCofinsSemIcms = registroBase.ValCofinsSemIcms;
            this.PctFcpDiferido = registroBase.PctFcpDiferido;
            this.ValFcpDiferido = registroBase.ValFcpDiferido;
            this.ValFcpEfetivo = registroBase.ValFcpEfetivo;
            this.CodMotRestComplTab57 = registroBase.CodMotRestComplTab57;
            this.BaseIcmsRetidoFretePf = registroBase.BaseIcmsRetidoFretePf;
            this.ValIcmsRetidoFretePf = registroBase.ValIcmsRetidoFretePf;
            this.CodItemPedidoCompra = registroBase.CodItemPedidoCompra;
            this.AliqFcpOutros = registroBase.AliqFcpOutros;
            this.ValBcFcpOutros = registroBase.ValBcFcpOutros;
            this.ValFcpOutros = registroBase.ValFcpOutros;
            this.ValBcfcpStArecolher = registroBase.ValBcfcpStArecolher;
            this.ValFcpStArecolher = registroBase.ValFcpStArecolher;
            // Any inherited property that has no assignment in this list keeps its type's default
            // (0, null or false), so a property added to FatMovimentoVeiculoModel must also be
            // copied here to reach the update.
            this.XprodXml = registroBase.XprodXml;
        }
    }
}
