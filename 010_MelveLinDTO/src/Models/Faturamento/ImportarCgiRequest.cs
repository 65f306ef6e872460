/*
 * Holds every input for importing an invoice XML: company, branch and user, the XML content,
 * origin invoice references, import option flags and enums, tax totals, pre-invoice settings and
 * item lists, along with string fields for the answers to confirmation prompts. ImportarCgi
 * inherits all of it.
 */
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Geral;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;


namespace MelveLin.DTO.Models.Faturamento
{
	public class ImportarCgiRequest
	{
        /// <summary>
        /// These three are the only Required members, and as non-nullable ints they always pass; 0
        /// counts as present.
        /// </summary>
        [Required]
        public int Empresa { get; set; }
        [Required]
        public int Revenda { get; set; }
        [Required]
        public int Usuario { get; set; }
        /// <summary>
        /// The XML content arrives as one string with no length or format check.
        /// </summary>
        public string ArquivoXML { get; set; }
        public string NomeOrigemExecucao { get; set; }
        public string TipoTransacao { get; set; }
        public string Transacao { get; set; }
        public int Departamento { get; set; }
        public int CodFornecedor { get; set; }
        public string NotaOrigem { get; set; }
        public string SerieOrigem { get; set; }
        public string TransacaoOrigem { get; set; }
        public int ViaTransporte { get; set; }
        /// <summary>
        /// Enum properties default to the member whose value is 0 when the field is not set.
        /// </summary>
        public EnumTagItemXml TagItemXML { get; set; }
        public EnumImportaMva ImportaMVA { get; set; }
        public bool APedidos { get; set; }
        public bool RegimeEspecialST { get; set; }
        public bool ICMSDesoneradoDescNota { get; set; }
        public EnumImportacst Importacst { get; set; }
        public EnumBuscaNcm BuscaNCM { get; set; }
        public EnumBaixaPedido BaixaPedido { get; set; }
        /// <summary>
        /// These flags act independently; each one that is true applies on its own.
        /// </summary>
        public bool RemoverZeros { get; set; }
        public bool RemoverBarras { get; set; }
        public bool Removertraco { get; set; }
        public bool RemoverEspacos { get; set; }
        public bool Removeponto { get; set; }
        public EnumRetirar Retirar { get; set; }
        public EnumTipo Tipo { get; set; }
        public string Sufixo { get; set; }
        public bool CodigocomCor { get; set; }
        public string UFFornecedor { get; set; }
        public string CNPJouCPF { get; set; }
        public bool ImprimeNFImportados { get; set; }
        public bool UsaTagXProdXml { get; set; }
        public bool UsaDrabetixRIM { get; set; }
        public bool ImportaXMLSistLegado { get; set; }
        public bool OpcaoAtualizaNota { get; set; }
        public string PedidoVolvo { get; set; }
        /// <summary>
        /// Origin company, branch, operation and invoice are plain ints, so 0 stands for an unset
        /// reference.
        /// </summary>
        public int EmpresaOrigem { get; set; }
        public int RevendaOrigem { get; set; }
        public int OperacaoOrigem { get; set; }
        public int NFOrigem { get; set; }
        /// <summary>
        /// These totals are double, unlike the decimal amounts in the other models here, so values
        /// can pick up binary rounding.
        /// </summary>
        public double BasePIS { get; set; }
        public double BaseCofins { get; set; }
        public double ValorPIS { get; set; }
        public double ValorCofins { get; set; }
        public bool SubtItensComConfirmacaoAutomatica { get; set; }
        public bool OpcaoAtualizaItem { get; set; }
        public double ValICMSDiferido { get; set; }
        public double TotBaseIpi { get; set; }
        public bool IncluirNota { get; set; }
        public string Serie { get; set; }
        public bool ItemComTrocaTributacao { get; set; }
        public string CliForSimplesNacional { get; set; }
        /// <summary>
        /// A second set of origin references, kept apart from the Origem fields above so both can
        /// be sent together.
        /// </summary>
        public int EmpresaTra { get; set; }
        public int RevendaTra { get; set; }
        public int OperacaoTra { get; set; }
        public int NFOrigemTra { get; set; }
        /// <summary>
        /// GerarPreNota goes together with the pre-invoice number, series and counter below, which
        /// default to 0 and null when left unset.
        /// </summary>
        public bool GerarPreNota { get; set; }
        public int NumeroPreNF { get; set; }
        public string SeriePreNF { get; set; }
        public int ContadorPreNF { get; set; }
        public string SubtipoTransacao { get; set; }
        public string TemBaseICMSReduzido { get; set; }
        public bool ImportarvOutro { get; set; }
        public bool Validar { get; set; }
        public bool OpcaoNaoImportaXMLSemPed { get; set; }
        public string PedidosNaoEncontrado { get; set; }
        /// <summary>
        /// May be null when not sent; code that walks it needs to check for null first.
        /// </summary>
        public List<MntItemXmlModel> MntItemXML { get; set; }
        public MntItemEstoqueModel MntItemEstoque { get; set; }
        /// <summary>
        /// These strings carry the user's answers to prompts, so a repeated call can resend them.
        /// </summary>
        public string RespostaNotaComNovoContador { get; set; }
        public string RespostaPreNotaXML { get; set; }
        public string RespostaAtualizaNFcomXML { get; set; }

    }
}
