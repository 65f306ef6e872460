/*
 * Print and email settings for a budget. ConfiguraImpressaoOrcamentoModel holds the print options
 * and sets their defaults in its constructor. ImpressaoOrcamentoModel extends NumeroOrcamentoModel
 * with those options, contact data, an alert message and a service order number, and both of its
 * constructors create a default option set. PecOrcamentoPorEmailModel bundles that print model
 * with recipients, subject and body.
 */
using MelveLin.DTO.Models.Geral;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.ComponentModel;

namespace MelveLin.DTO.Models.Pecas
{
    public class ConfiguraImpressaoOrcamentoModel
    {
        /// <summary>
        /// Only CkbImprimeDesconto starts true; the other flags start false or null, valuation
        /// starts at Orcado and item order at Item.
        /// </summary>
        public ConfiguraImpressaoOrcamentoModel()
        {
            CkbImprimeCodigoInterno = false;
            CkbImprimeDesconto = true;
            CkbImprimeDescrSeparada = false;
            CkbImprimeImpostos = false;
            CkbImprimePromocao = false;
            CkbImprimeSubstSeparada = false;
            CkbImprimeValorLiquidoUnitario = false;
            // The default for bool? is null, so this option starts unset while the other nullable
            // flags start false.
            CkbImprimeValorUnitarioPromocao = default;
            CkbNaoImprimeCodigo = false;
            CkbSomaOutrasDespesas = false;
            CkbImprimeMarca = false;
            TipoValorizacao = RadioTipoValorizacao.Orcado;
            RadOrdemImpressaoItens = RadioOrdemImpressaoItens.Item;
        }

        public RadioTipoValorizacao TipoValorizacao { get; set; }
        public bool CkbNaoImprimeCodigo { get; set; }
        public bool CkbImprimeSubstSeparada { get; set; }
        public bool CkbImprimeDescrSeparada { get; set; }
        public bool CkbSomaOutrasDespesas { get; set; }
        public bool CkbImprimeImpostos { get; set; }
        public bool? CkbImprimeValorLiquidoUnitario { get; set; }
        public bool CkbImprimePromocao { get; set; }
        public bool? CkbImprimeValorUnitarioPromocao { get; set; }
        public bool? CkbImprimeCodigoInterno { get; set; }
        public bool CkbImprimeDesconto { get; set; }
        public bool CkbImprimeMarca { get; set; }
        public RadioOrdemImpressaoItens RadOrdemImpressaoItens { get; set; }

        /// <summary>
        /// No explicit numbers are given, so Orcado is 0, Publico 1 and Promocao 2; Description
        /// holds the display text.
        /// </summary>
        public enum RadioTipoValorizacao
        {
            [Description("Valor Orçado")]
            Orcado,
            [Description("Valor Público")]
            Publico,
            // codes made out: no file shows them; set to the database's values
            [Description("Valor Promoção")]
            Promocao,
        }

        /// <summary>
        /// Implicit numbering makes Item 0, Lancamento 1 and Paf 2.
        /// </summary>
        public enum RadioOrdemImpressaoItens
        {
            [Description("Código do Item")]
            Item,
            [Description("Lançamento")]
            Lancamento,
            // codes made out: no file shows them; set to the database's values
            [Description("Código PAF")]
            Paf,
        }
    }

    public class ImpressaoOrcamentoModel : NumeroOrcamentoModel
    {
        /// <summary>
        /// Newtonsoft uses this constructor; it only creates the default options, so any option
        /// missing from the JSON keeps its constructor default.
        /// </summary>
        [JsonConstructor]
        public ImpressaoOrcamentoModel()
        {
            ConfiguraImpressaoOrcamento = new ConfiguraImpressaoOrcamentoModel();
        }

        /// <summary>
        /// Copies six budget fields from orcamentoModel, stores infoContato as given, and starts
        /// with an empty alert and default options; NumeroOrdemServico stays 0. A null
        /// orcamentoModel throws NullReferenceException at the first read.
        /// </summary>
        public ImpressaoOrcamentoModel(NumeroOrcamentoModel orcamentoModel, DadosIdentificacaoAtendimentoModel infoContato)
        {
            DataOrcamento = orcamentoModel.DataOrcamento;
            DataValidade = orcamentoModel.DataValidade;
            InfoContato = infoContato;
            MensagemAlerta = "";
            NumeroOrcamento = orcamentoModel.NumeroOrcamento;
            Observacao = orcamentoModel.Observacao;
            ValorDesconto = orcamentoModel.ValorDesconto;
            ValorLiquido = orcamentoModel.ValorLiquido;
            ConfiguraImpressaoOrcamento = new ConfiguraImpressaoOrcamentoModel();
        }
        public ConfiguraImpressaoOrcamentoModel ConfiguraImpressaoOrcamento { get; set; }
        public DadosIdentificacaoAtendimentoModel InfoContato { get; set; }
        public string MensagemAlerta { get; set; }
        public long NumeroOrdemServico { get; set; }
    }


    public class IdentificadorEmailModel
    {
        public string Email { get; set; }
        public string Tipo { get; set; }
        public bool EnviarPara { get; set; }
    }

    public class TextosEmailModel
    {
        public string Assunto { get; set; }
        public string CorpoEmail { get; set; }
    }

    /// <summary>
    /// Subject and body sit here as plain strings rather than as a TextosEmailModel;
    /// EmailsParaEnvio is null until it is assigned.
    /// </summary>
    public class PecOrcamentoPorEmailModel
    {
        public ImpressaoOrcamentoModel ConfiguracaoImpressao { get; set; }
        public List<IdentificadorEmailModel> EmailsParaEnvio { get; set; }
        public string Assunto { get; set; }
        public string CorpoEmail { get; set; }
    }
}
