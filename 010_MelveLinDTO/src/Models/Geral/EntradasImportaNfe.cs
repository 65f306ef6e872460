/*
 * Bundles the settings and values that LerXmlModel carries beside an uploaded XML file. These are
 * string identifiers, enum and boolean switches, two four-field origin groups, Pis, Cofins and
 * other tax amounts, pre-note numbering, item data and three Resposta strings. Every member is an
 * auto-property with no initializer, so unset bools are false, numbers are 0, enums hold their
 * zero value, and strings, MntItemXML and MntItemEstoque are null.
 */
namespace MelveLin.DTO.Models.Geral
{
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations.Schema;

    public class EntradasImportaNfe
    {
        public string NomeOrigemExecucao { get; set; }

        public string TipoTransacao { get; set; }

        public string Transacao { get; set; }

        public string Departamento { get; set; }

        public string CodFornecedor { get; set; }

        public string NotaOrigem { get; set; }

        public string SerieOrigem { get; set; }

        public string TransacaoOrigem { get; set; }

        public string ViaTransporte { get; set; }

        public EnumTagItemXml TagItemXML { get; set; }

        public EnumImportaMva ImportaMVA { get; set; }

        public bool APedidos { get; set; }

        public bool RegimeEspecialST { get; set; }

        public bool ICMSDesoneradoDescNota { get; set; }

        public EnumImportacst Importacst { get; set; }

        public EnumBuscaNcm BuscaNCM { get; set; }

        public EnumBaixaPedido BaixaPedido { get; set; }

        /// <summary>
        /// The five Remover and Remove flags are separate booleans, so any combination can be set
        /// at once, and each defaults to false.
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
        /// EmpresaOrigem, RevendaOrigem, OperacaoOrigem and NFOrigem are four ints with the same
        /// shape as the four Tra fields below, so an unset group reads as all zeros.
        /// </summary>
        public int EmpresaOrigem { get; set; }

        public int RevendaOrigem { get; set; }

        public int OperacaoOrigem { get; set; }

        public int NFOrigem { get; set; }

        /// <summary>
        /// These tax amounts are double, unlike the decimal? values of AtualizaValorNota, so
        /// transfers between them need explicit conversion.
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

        public int EmpresaTra { get; set; }

        public int RevendaTra { get; set; }

        public int OperacaoTra { get; set; }

        public int NFOrigemTra { get; set; }

        public bool GerarPreNota { get; set; }

        /// <summary>
        /// NumeroPreNF, SeriePreNF and ContadorPreNF follow the NumeroNotaFiscal, SerieNotaFiscal
        /// and Contador trio of other models, but the number is int, so it holds at most
        /// 2,147,483,647.
        /// </summary>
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
        /// MntItemXML has no initializer, so it is null until assigned and must be null-checked
        /// before it is enumerated.
        /// </summary>
        public List<MntItemXmlModel> MntItemXML { get; set; }

        public MntItemEstoqueModel MntItemEstoque { get; set; }

        public string RespostaNotaComNovoContador { get; set; }

        public string RespostaPreNotaXML { get; set; }

        public string RespostaAtualizaNFcomXML { get; set; }
    }
}
