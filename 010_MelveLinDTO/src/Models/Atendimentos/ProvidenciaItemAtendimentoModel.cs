using MelveLin.DTO.Models.Geral;
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Atendimentos
{
    /// <summary>
    /// Item needing a purchase request. ExcluirItemDaRelacao and GerarProvidencia are ints checked
    /// by regex against 0 or 1. Note that GerarProvidencia uses 0 to mean generate, which is
    /// inverted from ExcluirItemDaRelacao. [Required] never rejects the value-type fields such as
    /// ItemEstoque or the quantities, because they always carry a value, even 0.
    /// </summary>
    public class ProvidenciaItemAtendimentoModel : IdentificadorBaseAtendimentoModel
    {
        /// <summary>
        /// INDICA O CÓDIGO DO CONTATO(I.E = ORÇAMENTO, ORDEM DE SERVIÇO, ETC...)
        /// </summary>
        [Required]
        public long Contato { get; set; }

        /// <summary>
        /// INDICA O CÓDIGO DO CLIENTE NA TABELA CLIENTEPE
        /// </summary>
        [Required]
        public int CodigoCliente { get; set; }

        /// <summary>
        /// INDICA O NOME DO CLIENTE
        /// </summary>
        [Required]
        public string NomeCliente { get; set; }

        /// <summary>
        /// INDICA O CÓDIGO DE REFERÊNCIA DA PEÇA, PORÉM NÃO ESTRUTURADO CONFORME LAYOUT DE X.X.X. 
        /// </summary>
        public string ItemEstoquePubPaf { get; set; }

        /// <summary>
        /// INDICA O CÓDIGO DE ITEM ESTOQUE
        /// </summary>
        [Required]
        public int ItemEstoque { get; set; }

        /// <summary>
        /// INDICA A DESCRIÇÃO DA PEÇA
        /// </summary>
        [Required]
        public string DescricaoItemEstoque { get; set; }

        /// <summary>
        /// INDICA A ORDEM DE SOLICITAÇÃO
        /// </summary>
        public int? Ordem { get; set; }

        /// <summary>
        /// INDICA A QUANTIDADE REQUERIDA DA SOLICITAÇÃO
        /// </summary>
        [Required]
        public decimal QuantidadeRequerida { get; set; }

        /// <summary>
        /// INDICA A QUANTIDADE DO ITEM DISPONIVEL EM ESTOQUE
        /// </summary>
        [Required]
        public decimal QuantidadeDisponivel { get; set; }

        /// <summary>
        /// INDICA SE EXCLUI O ITEM DA RELAÇÃO DO COMPRADOR
        /// </summary>
        [Required]
        [RegularExpression("[01]", ErrorMessage = "0 = Excluir Item da Relação, 1 = Manter Item e Alterar a Quantidade")]
        public int ExcluirItemDaRelacao { get; set; }

        /// <summary>
        /// INDICA SE GERA PROVIDÊNCIA DE COMPRA
        /// </summary>
        [Required]
        [RegularExpression("[01]", ErrorMessage = "0 = Gerar Providência de Compra, 1 = Não Gerar Providência de Compra")]
        public int GerarProvidencia { get; set; }

        /// <summary>
        /// INDICA AS OBSERVAÇÕES DO ITEM
        /// </summary>
        public string Observacao { get; set; }

        /// <summary>
        /// INDICA O TIPO DE FONTE
        /// </summary>
        public int? FonteFornecedora { get; set; }

        /// <summary>
        /// DATA DE INCLUSÃO DO ATENDIMENTO
        /// </summary>
        public DateTime DataInclusao { get; set; }
        /// <summary>
        /// These fields are unvalidated and have no doc comment.
        /// </summary>
        public bool AcaoDeVenda { get; set; }
        public int OrigemSolicitacao { get; set; }
        public bool AtendimentoPossuiItemComEstoque { get; set; }
        public string ItemEstoquePub { get; set; }
    }
}
