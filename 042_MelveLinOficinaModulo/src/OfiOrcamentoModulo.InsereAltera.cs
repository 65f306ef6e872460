/*
 * Inserts and updates quote headers in OFI_ORCAMENTO, picks the request number shared by a list of
 * parts or services, and compares part and service items by a composite key. Insere takes the next
 * quote number, stores it on the record and inserts the row with situation 0. Altera updates only
 * the validity, start and end dates, note and discounts, matching on company, dealer, contact and
 * quote number. Dates and the franchise flag are written into the SQL text, while the other values
 * are bound by name from the record. The two comparers build five-part tuple keys and pass them to
 * ComparaItemSolicitacao.
 */
using System;
using System.Collections.Generic;
using MelveLin.DTO.Models.Oficina;
using MelveLin.Geral;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Modulos;
using Dapper;

namespace MelveLin.Oficina.Modulo
{
    #region Orçamento

    public partial class OfiOrcamentoModulo : BaseModulo
    {
        private Int32 Insere(OfiOrcamentoModel registro)
        {
            // The number is set on the record before the insert so that :Orcamento binds it and
            // the caller receives it afterwards.
            registro.Orcamento = new FuncoesGerais().BuscaProximoNumero(registro.Empresa, registro.Revenda, "OFI_ORCAMENTO", "NRO_ORCAMENTO", 1, "", 0);
           // Each date becomes a literal built by DataPSql for the current database. Franquia is
           // written as quoted text from GetSimNao(true), and SITUACAO always starts at 0 on
           // insert.
           string query = $@"Insert into OFI_ORCAMENTO (
									EMPRESA,
									REVENDA,
									CONTATO,
									NRO_ORCAMENTO,
									DTA_ORCAMENTO,
									DTA_VALIDADE,
									SITUACAO,
									DTA_INICIO,
									DTA_FINAL,
									OBSERVACAO,
									PER_DESCONTO_PECA,
									VAL_DESCONTO_PECA,									
									PER_DESCONTO_MO,
									VAL_DESCONTO_MO,
									FRANQUIA,
									VAL_FRANQUIA)
								   Values (
									:Empresa,
									:Revenda,
									:Contato,
									:Orcamento,
									{registro.DataOrcamento.DataPSql(Conexao.BancoDados())},
									{registro.DataValidade.DataPSql(Conexao.BancoDados())},
									0,
									{registro.DataInicio.DataPSql(Conexao.BancoDados())},
									{registro.DataFim.DataPSql(Conexao.BancoDados())},
									:Observacao,
									:PercentualDescontoPeca,
									:ValorDescontoPeca,
									:PercentualDescontoServico,
									:ValorDescontoServico,
									'{registro.Franquia.GetSimNao(true)}',
									:ValorFranquia)";

            Conexao.GetInstance().Execute<OfiOrcamentoModel>(query, registro);
            // Returns the quote number assigned before the insert ran.
            return registro.Orcamento;
        }
        private void Altera(OfiOrcamentoModel registro)
        {
            // The quote date, situation, franchise fields and the key columns are left unchanged
            // by this update. Company, dealer, contact and quote number only select the row.
            string query = $@"Update OFI_ORCAMENTO Set
									DTA_VALIDADE = {registro.DataValidade.DataPSql(Conexao.BancoDados())},
									DTA_INICIO = {registro.DataInicio.DataPSql(Conexao.BancoDados())},
									DTA_FINAL = {registro.DataFim.DataPSql(Conexao.BancoDados())},
									OBSERVACAO = :Observacao,
									PER_DESCONTO_PECA = :PercentualDescontoPeca,
									VAL_DESCONTO_PECA = :ValorDescontoPeca,									
									PER_DESCONTO_MO = :PercentualDescontoServico,
									VAL_DESCONTO_MO = :ValorDescontoServico
								   Where EMPRESA = :Empresa
										and REVENDA = :Revenda
										and CONTATO = :Contato
										and NRO_ORCAMENTO = :Orcamento";

            Conexao.GetInstance().Execute<OfiOrcamentoModel>(query, registro);
        }

        /// <summary>
        /// Only the first part is read, or the first service when there are no parts. The other
        /// items are not checked against it. Error 2900 is thrown when both lists are null or
        /// empty.
        /// </summary>
        public int ObterNroSolicitacao(List<PecaGravarOrcamentoRequestModel> pPecas, List<ServicoGravarOrcamentoRequestModel> pServicos)
        {
            if (pPecas is not null && pPecas.Count > 0)
            {
                return pPecas[0].NroSolicitacao;
            }
            else if (pServicos is not null && pServicos.Count > 0)
            {
                return pServicos[0].NroSolicitacao;
            }
            else
            {
                throw new BeltaroException("[Erro 2900] Para gravar o orçamento é necessário enviar peças ou serviços.");
            }
        }
        

        /// <summary>
        /// Applies the same rule to the base models used when simulating a discount without a
        /// quote, failing with error 2905 instead.
        /// </summary>
        public int ObterNroSolicitacao(List<OfiPecaSolicitadaBaseModel> pPecas, List<OfiServicoSolicitadoBaseModel> pServicos)
        {
            if (pPecas is not null && pPecas.Count > 0)
            {
                return pPecas[0].NroSolicitacao;
            }
            else if (pServicos is not null && pServicos.Count > 0)
            {
                return pServicos[0].NroSolicitacao;
            }
            else
            {
                throw new BeltaroException("[Erro 2905] Para simular o desconto sem orçamento é necessário enviar peças ou serviços.");
            }
        }

        private static Int32 ComparaPeca(PecaGravarOrcamentoRequestModel pecaX, PecaGravarOrcamentoRequestModel pecaY)
        {
            // Both keys list the fields in the same order, so they line up position by position
            // when compared.
            var chavePecaX = (pecaX.Empresa, pecaX.Revenda, pecaX.Contato, pecaX.NroSolicitacao, pecaX.NroLancamento);
            var chavePecaY = (pecaY.Empresa, pecaY.Revenda, pecaY.Contato, pecaY.NroSolicitacao, pecaY.NroLancamento);
            return ComparaItemSolicitacao(chavePecaX, chavePecaY);
        }
        private static Int32 ComparaServico(ServicoGravarOrcamentoRequestModel servicoX, ServicoGravarOrcamentoRequestModel servicoY)
        {
            // Services use the same five fields as parts, so both kinds of item are compared the
            // same way.
            var chaveServicoX = (servicoX.Empresa, servicoX.Revenda, servicoX.Contato, servicoX.NroSolicitacao, servicoX.NroLancamento);
            var chaveServicoY = (servicoY.Empresa, servicoY.Revenda, servicoY.Contato, servicoY.NroSolicitacao, servicoY.NroLancamento);
            return ComparaItemSolicitacao(chaveServicoX, chaveServicoY);
        }
    }

    #endregion
}
