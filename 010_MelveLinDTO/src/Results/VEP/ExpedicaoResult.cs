/*
 * Models the shipping screen: one contact, its list of ExpedicaoItemModel lines, decimal item
 * totals, and settable flags and messages that drive buttons and label prompts. Two members are
 * fixed constants with no setter: Funcao and each item's AdicionarProblemaItem. TItemEstoque
 * carries only a quantity.
 */
using System;
using System.Collections.Generic;

namespace MelveLin.DTO.Results.VEP
{
    public class ExpedicaoResult
    {

        /// <summary>
        /// A settable string here, unlike the derived char with the same name in
        /// ExpedicaoContatosResult.
        /// </summary>
        public string Conferido { get; set; }
        public long Contato { get; set; }
        public string Cliente { get; set; }

        public List<ExpedicaoItemModel> ExpedicaoItem { get; set; }
        public DateTime DataAtendimento { get; set; }
        public string Vendedor { get; set; }
        public string Observacao { get; set; }
        public decimal QuantidadeItensRequisitados { get; set; }
        public decimal QuantidadeItensDevolvido { get; set; }
        public decimal QuantidadeItensConferido { get; set; }
        public decimal QuantidadeItensConferidoDev { get; set; }
        public string UsuarioExpedicao { get; set; }
        public int CodigoUsuarioExpedicao { get; set; }
        public string Situacao { get; set; }
        /// <summary>
        /// Get-only and constant, so it reads 133 on every instance and deserializing cannot change
        /// it.
        /// </summary>
        public int Funcao { get { return 133; } }
        public bool PossuiFuncaoAutorizaExpedicao { get; set; }
        public DateTime? DtaSeparacaoInicio { get; set; }
        public DateTime? DtaSeparacaoFim { get; set; }
        public DateTime? DtaExpedicaoInicio { get; set; }
        public DateTime? DtaExpedicaoFim { get; set; }
        public string NomeVendedor { get; set; }
        public string NomeExpedidor { get; set; }
        public string NomeSeparador { get; set; }
        public char LiberadoExpedicao { get; set; }
        public string MensagemRomaneioEnviadoExp { get; set; }
        public bool BotaoRomaneioVisivel { get; set; }
        public bool MostrarMensagemConfirmacaoEtiqueta { get; set; }
        public bool NaoEmiteEtiqueta { get; set; }
        public string MensagemConfirmacaoEtiqueta { get; set; }
        /// <summary>
        /// Nullable, so "not informed" stays distinct from zero volumes.
        /// </summary>
        public int? QuantidadeVolumes { get; set; }
        public string NotaFiscal { get; set; }
        public char ExpedicaoBalcao { get; set; }

    }

    public class ExpedicaoItemModel
    {
        public string ItemEstoquePub { get; set; }
        public int ItemEstoque { get; set; }
        public string DescricaoItemEstoque { get; set; }
        public decimal QtdEmbalagem { get; set; }
        public decimal Quantidade { get; set; }
        public decimal ItemQuantidadeExpedicao { get; set; }
        public long Romaneio { get; set; }
        public char Tipo { get; set; }
        public string Conferente { get; set; }
        public int? Motivo { get; set; }
        public string DescricaoMotivo { get; set; }
        public bool AdicionarQuantidade { get; set; }
        public bool RemoverQuantidade { get; set; }
        public bool AutorizaQuantidade { get; set; }
        /// <summary>
        /// Always true and has no setter, so every item offers this option regardless of its state.
        /// </summary>
        public bool AdicionarProblemaItem { get { return true; } }
        public bool RetirarProblemaItem { get; set; }
        public int NumeroLancamento { get; set; }
        /// <summary>
        /// Has three states: true, false, or null when not informed.
        /// </summary>
        public bool? QuantidadeInteira { get; set; }
        public string CorGrid { get; set; }
        public string CodBarra { get; set; }
        public string CodBarraCaixa { get; set; }
    }

    /// <summary>
    /// Holds a single decimal quantity.
    /// </summary>
    public class TItemEstoque
    {
        public decimal Quantidade { get; set; }
    }
}
