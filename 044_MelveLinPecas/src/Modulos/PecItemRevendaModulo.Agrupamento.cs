using MelveLin.DTO.Models.Pecas;
using MelveLin.ExceptionManager;
using MelveLin.Utils.CNPComponentes;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace MelveLin.Pecas.Modulos
{
    /// <summary>
    /// Seleção dos itens da revenda para o agrupamento de e-commerce (AGRUPO_ITEM) e para a cópia
    /// do código de transferência. Como nos módulos de flag e tag, o próprio módulo serve de filtro
    /// da seleção (Empresa, Revenda, Selecionados).
    /// </summary>
    public partial class PecItemRevendaModulo
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string Selecionados { get; set; }

        /// <summary>
        /// Seleção (múltipla quando pedida) dos itens da revenda do filtro: código, código público
        /// e descrição; a chave é o código do item.
        /// </summary>
        public SelRegistro SelRegistroAgrupaItem(PecItemRevendaModulo pFiltro, bool fMultiplaEscolha = false)
        {
            SelRegistro selRegistro = new SelRegistro();
            selRegistro.fChaveTipoString = false;
            selRegistro.fCampoChave = "Cod.Item";
            selRegistro.fCampoDescricao = "Descrição";
            selRegistro.fSeparadorCampo = ".";
            selRegistro.fSeparadorRegistro = ",";
            selRegistro.fCommandText = @"select PIR.ITEM_ESTOQUE, PIE.ITEM_ESTOQUE_PUB, PIE.DES_ITEM_ESTOQUE
                                           from PEC_ITEM_REVENDA PIR
                                          inner join PEC_ITEM_ESTOQUE PIE on (PIE.EMPRESA = PIR.EMPRESA and PIE.ITEM_ESTOQUE = PIR.ITEM_ESTOQUE)
                                          where PIR.EMPRESA = :Empresa
                                            and PIR.REVENDA = :Revenda
                                          order by PIE.ITEM_ESTOQUE_PUB";
            selRegistro.Parameters = new { pFiltro.Empresa, pFiltro.Revenda };
            selRegistro.Colunas = new string[] { "Cod.Item", "Código", "Descrição" };
            selRegistro.fIndice = 0;
            selRegistro.fMultiplaEscolha = fMultiplaEscolha;
            selRegistro.fSelecionados = pFiltro.Selecionados;
            selRegistro.execute();

            return selRegistro;
        }

        /// <summary>
        /// Deixa no agrupamento IdAgrupa exatamente os itens da lista (códigos separados por
        /// vírgula): os da lista passam a ter AGRUPO_ITEM = IdAgrupa e os que estavam no
        /// agrupamento e saíram da lista ficam sem agrupamento. Quando algo muda, a data de
        /// alteração do agrupamento no e-commerce é atualizada.
        /// </summary>
        public string IncluiExcluiItemRevendaAgrupamento(IncluiExcluiItemRevendaAgrupamentoRequestModel registro, IDbTransaction transaction = null)
        {
            if (registro.Empresa == 0)
                throw new BeltaroException("Nenhuma empresa informada!", null, 412);

            if (registro.IdAgrupa == 0)
                throw new BeltaroException("Nenhum agrupamento informado!", null, 412);

            List<int> itensLista = LeCodigos(registro.ItensItemRevenda);

            var transacao = BeginTransaction(out bool transactionOwner, transaction);
            try
            {
                List<int> itensAtuais = ObtemDadosAgrupaItem(new ListaAgrupaItemRequestModel
                {
                    Empresa = registro.Empresa,
                    Revenda = registro.Revenda,
                    AgrupoItem = registro.IdAgrupa
                }, transacao).Select(i => i.ItemEstoque).ToList();

                List<int> incluir = itensLista.Except(itensAtuais).ToList();
                List<int> excluir = itensAtuais.Except(itensLista).ToList();

                foreach (int item in incluir)
                {
                    AtualizaColunas("AGRUPO_ITEM = :AgrupoItem", registro.Empresa, registro.Revenda, item, new { AgrupoItem = registro.IdAgrupa }, transacao);
                }

                foreach (int item in excluir)
                {
                    AtualizaColunas("AGRUPO_ITEM = NULL", registro.Empresa, registro.Revenda, item, null, transacao);
                }

                string msg;
                if (incluir.Count == 0 && excluir.Count == 0)
                {
                    msg = "Todos os itens enviados já existem no agrupamento.";
                }
                else
                {
                    new PecAgrupaItensModulo(DbContext).AtualizaDtaAlterCommerce(registro.Empresa, registro.Revenda, registro.IdAgrupa, transacao);

                    var partes = new List<string>();
                    if (incluir.Count > 0)
                        partes.Add($"{incluir.Count} item(ns) inserido(s) no agrupamento");
                    if (excluir.Count > 0)
                        partes.Add($"{excluir.Count} item(ns) excluído(s) do agrupamento");
                    msg = string.Join("\r\n", partes) + " com sucesso!";
                }

                CommitTransaction(transactionOwner, transacao);
                return msg;
            }
            catch (Exception)
            {
                RollbackTransaction(transactionOwner, transacao);
                throw;
            }
        }

        /// <summary>
        /// Seleção das outras revendas da empresa em que o item tem código de transferência, para
        /// copiar o código: revenda, nome fantasia e o código; a chave é a revenda.
        /// </summary>
        public static SelRegistro SelRegistroCopiaCodigoTranf(SelRegistroCopiaCodigoTranfModel filtro)
        {
            SelRegistro selRegistro = new SelRegistro();
            selRegistro.fChaveTipoString = false;
            selRegistro.fCampoChave = "Revenda";
            selRegistro.fCampoDescricao = "Cód.Transferência";
            selRegistro.fSeparadorCampo = ".";
            selRegistro.fSeparadorRegistro = ",";
            selRegistro.fUsuario = filtro.Usuario;
            selRegistro.fCommandText = @"select PIR.REVENDA, GR.NOME_FANTASIA, PIR.COD_ITEM_TRANSFERENCIA
                                           from PEC_ITEM_REVENDA PIR
                                          inner join GER_REVENDA GR on (GR.EMPRESA = PIR.EMPRESA and GR.REVENDA = PIR.REVENDA)
                                          where PIR.EMPRESA = :Empresa
                                            and PIR.REVENDA <> :Revenda
                                            and PIR.ITEM_ESTOQUE = :ItemEstoque
                                            and PIR.COD_ITEM_TRANSFERENCIA is not null
                                          order by PIR.REVENDA";
            selRegistro.Parameters = new { filtro.Empresa, filtro.Revenda, filtro.ItemEstoque };
            selRegistro.Colunas = new string[] { "Revenda", "Nome Fantasia", "Cód.Transferência" };
            selRegistro.fIndice = 0;
            selRegistro.fMultiplaEscolha = false;
            selRegistro.fSelecionados = filtro.Selecionados;
            selRegistro.execute();

            return selRegistro;
        }
    }
}
