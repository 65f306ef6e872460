namespace MelveLin.DTO.Models.Faturamento
{
    #region <Inclusões>
    using MelveLin.DTO.Models.Geral;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;
    using MelveLin.Utils.CNPComponentes;
    using MelveLin.DTO.Models.Faturamento.Devolucao;
using Beltaro.Automotivo.Relatorios.DTO.Requests;
    #endregion

    /// <summary>
    /// Model da base de importar notas de faturamento
    /// </summary>
    public class FatApplicationMovimentoImportarModel : ICloneable
    {
        /// <summary>
        /// Código da empresa
        /// </summary>
        public int Empresa { get; set; }


        /// <summary>
        /// Código da revenda
        /// </summary>
        public int Revenda { get; set; }

        /// <summary>
        /// Código do usuário
        /// </summary>
        public int Usuario { get; set; }


        /// <summary>
        /// Cabeçalho da nota de origem - fato gerador
        /// </summary>
        public FatMovimentoCapaDadosModel NotaFiscalEntrada { get; set; }



        /// <summary>
        /// Itens da nota de origem
        /// </summary>
        public List<Beltaro.Automotivo.Relatorios.DTO.Requests.FatMovimentoItemModel> ItensNotaFiscalEntrada { get; set; }


        /// <summary>
        /// Flag de importação de nota fiscal de referência por nota de cancelamento
        /// </summary>
        public bool ChkNFRefNotaCancel { get; set; }



        /// <summary>
        /// Dados da nota de transferência
        /// </summary>
        public NotaTransfModel NtTransf { get; set; }

        /// <summary>
        /// Controle do CWS
        /// </summary>
        public DadosNotaCws Cws { get; set; }


        /// <summary>
        /// Indica se o usuario escolheu realizar a devolução de uma nota fiscal contendo um item de serviço com movimentação de estoque
        /// </summary>
        public char? RealizarDevolucaoComNfServico { get; set; }

        /// <summary>
        /// Indica se o usuario escolheu continuar importação da nota mostrada na deict [ImportacaoNFVisualizar (PopUP)]
        /// </summary>
        public char? ConfirmaImportacaoNf { get; set; }


        /// <summary>
        /// Imprime a nota ataul
        /// </summary>
        public bool ImprimeNota { get; set; }


        /// <summary>
        /// Módulo fábrica
        /// </summary>
        public bool ModuloFabrica { get; set; }


        /// <summary>
        /// Código do departamento
        /// </summary>
        public int CodigoDepartamento { get; set; }


        /// <summary>
        /// Nota e devolução
        /// </summary>
        public bool PvEhNotaDevolucao { get; set; }


        /// <summary>
        /// Nota importada
        /// </summary>
        public bool PvNotaImportada { get; set; }



        /// <summary>
        /// Nota devolvida
        /// </summary>
        public bool NotaDevolvida { get; set; }



        /// <summary>
        /// Código da operação de origem (pode ser null em caso de importar um Pedido)
        /// </summary>
        public int? PvfatOperacaoOri { get; set; }


        /// <summary>
        /// Fonte
        /// </summary>
        public string Fonte { get; set; }


        /// <summary>
        /// Código do fornecedor
        /// </summary>
        public int? Fornecedor { get; set; }


        /// <summary>
        /// Indica se na nota fiscal já existem itens de OS
        /// </summary>
        public bool NfImpEhOs { get; set; }

        /// <summary>
        /// Indica se é o tipo de importação de notas que realiza uma devolução simplificada (sem a nota original do cliente)
        /// e importa os itens com seus respectivos CFOPS e CSTs e recalcula os impostos das mesma
        /// </summary>
        public bool DevolucaoSimplificada { get; set; }

        /// <summary>
        /// Na Coluna QuantidadeItemImportar no Grid de GridPrincipal, enviar no formato JSON estes valores
        /// </summary>
        public List<DevolucaoDadosItensNFModel> ItensDevolucaoSimplificada { get; set; }

        /// <summary>
        /// Shallow copy: lists and nested models stay shared with the original, so changing an item
        /// in the clone also changes it in the source.
        /// </summary>
        public object Clone()
        {
            return MemberwiseClone();
        }

        /// <summary>
        /// Obtém os itens da nota de transferência para tratamento de bitributação
        /// </summary>
        public List<FatApplicationMovimentoImportarItemBiTributacao> ObterItensBitributacao()
        {
            // Always returns a list, empty when there is no transfer note or it has no items, so
            // callers need no null check.
            var itens = new List<FatApplicationMovimentoImportarItemBiTributacao>();
            // The null-conditional plus the comparison with true treats a null transfer note or a
            // null item list as having no items.
            if (NtTransf?.ItensNotaFiscalImportacao.IsAny() == true)
            {
                foreach (var item in NtTransf.ItensNotaFiscalImportacao)
                {
                    // Copies only stock item and order from each transfer item, in the same order
                    // as the source list.
                    itens.Add(new FatApplicationMovimentoImportarItemBiTributacao(item));
                }
            }
            // Callers get a new list, so adding to it does not touch the transfer note.
            return itens;
        }
    }
}
