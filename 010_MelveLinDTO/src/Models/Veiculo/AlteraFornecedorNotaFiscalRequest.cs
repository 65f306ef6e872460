/*
 * Two data carriers with no behaviour of their own: a request whose DataAnnotations attributes
 * mark most operation fields as required when the model is validated, and a result that holds
 * flags and values returned to the caller.
 */
using MelveLin.DTO.Models;

using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Veiculo
{
    /// <summary>
    /// Only InfoOperacao, Fornecedor and CalculaPisCofinsOperacao lack [Required]. On the int
    /// fields [Required] is always met, because an int can never be null, so 0 passes.
    /// </summary>
    public class AlteraFornecedorNotaFiscalRequest
    {
        /// <summary>
        /// This is a nested model with its own attributes. It may be null here, since this property
        /// carries no [Required].
        /// </summary>
        public OperacaoRecebimentoVeiculoModel InfoOperacao { get; set; } // buscaOperacao[OperacaoRecebimentoModel]  GrvRcFrmGerenciador.qryOperacoes
        /// <summary>
        /// [Required] on a string rejects null, and also empty or whitespace-only text.
        /// </summary>
        [Required]
        public string TipoTransacao { get; set; }
        [Required]
        public int Usuario { get; set; }
        [Required]
        public int Empresa { get; set; }
        [Required]
        public int Revenda { get; set; }
        /// <summary>
        /// This is nullable, so a request may leave the supplier out and still pass validation.
        /// </summary>
        public int? Fornecedor { get; set; }
        [Required]
        public string TransacaoOperacao { get; set; } // OperacoesRec.transacao
        [Required]
        public string DesTransacaoOperacao { get; set; } // OperacoesRec.desTransacao
        [Required]
        public string UfOperacao { get; set; } // OperacoesRec.uf
        [Required]
        public string CodigoCfoOperacao { get; set; } // OperacoesRec.codfiscal
        [Required]
        public string TributacaoOperacao { get; set; } // OperacoesRec.tributacao
        /// <summary>
        /// A nullable char, so a missing value stays null and can't be mistaken for a flag
        /// character.
        /// </summary>
        public char? CalculaPisCofinsOperacao { get; set; } //GrvRcFrmGerenciador.calculaPisCofins
    }

    /// <summary>
    /// The nullable char fields can be absent. The bool fields read false and SubtipoTransacao
    /// reads '\0' when they are never assigned.
    /// </summary>
    public class AlteraFornecedorNotaFiscalResult
    {
        public char? NotaSomenteXML { get; set; } // PropFornCab.rgNotaFiscal.qryNfeCabNFE_SOMENTE_XML
        public char? Armazenagem { get; set; } // GrvRcFrmGerenciador.qryOperacoesARMAZENAGEM
        public char SubtipoTransacao { get; set; } // GrvRcFrmGerenciador.qryOperacoesSUBTIPO_TRANSACAO
        public bool HabilitaBotaoImportar { get; set; } // Botao importar nota RcFrmGerenciador.btnImportaNota
        public bool CalcPisCofins { get; set; } //GrvRcFrmGerenciador.qryOperacoesCALC_PISCOFINS
        public bool SomaIPI { get; set; } // PropFornCab.rgNotaFiscal.qryNfeCabIPI_SOMATORIA
        public bool GerarFichaIndividualVeic { get; set; } // GrvRcFrmGerenciador.qryOperacoesGerarFichaInd -> checkGerarFichaIndVeiculos.Checked
        public string Situacao { get; set; } // GrvRcFrmGerenciador.qryOperacoesSITUACAO -> Situacao
        public bool CalcICMSRetido { get; set; } //  propFornCab.rgNotaFiscal.qryNfeCabICMS_RETIDO
        /// <summary>
        /// Left null when no department applies. HabilitaCampoDepartamento is set separately from
        /// this value.
        /// </summary>
        public int? Departamento { get; set; } // rgNotaFiscal qryNfeCabFat_departamento.Value
        public bool HabilitaCampoDepartamento { get; set; } // rgNotaFiscal qryNfeCabFat_departamento.Value
    }
}
