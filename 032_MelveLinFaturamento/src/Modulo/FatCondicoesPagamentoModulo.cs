/*
 * Reads and maintains payment terms in FAT_CONDICAO_PAGAMENTO, keyed by company and term code,
 * together with their instalment rows in FAT_CONDICAO_DIAS. Insert, update and delete first test
 * whether the row exists through GetCondicaoByEmpresa, which answers true when no row is found.
 * They then write the main row, record a change log through the per-instance _funcoesGerais, and
 * add or drop instalment rows depending on whether the type is 'F'. The remaining methods return
 * lookup lists, single columns or flags; some of them depend on a dealership brand read through
 * GerRevendaModulo.
 */
using System;
using System.Collections.Generic;
using MelveLin;
using System.Globalization;
using MelveLin.Utils.Extensions;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using System.Text.RegularExpressions;
using MelveLin.Faturamento.Modulo;

namespace MelveLin.Faturamento.Modulo
{
    /// <summary>
    /// Holds the company and preselected codes that act as the filter object for
    /// SelCondicoesPagamentos, next to the insert, update, delete and lookup methods for payment
    /// terms.
    /// </summary>
    public class FatCondicoesPagamentoModulo : BaseModulo
    {
        /// <summary>
        /// Payment type code; RetornaListaCondicaoPagamentoTipoN filters on the same literal 'N'
        /// written directly in its SQL.
        /// </summary>
        public const string Financiar = "N";
        /// <summary>
        /// Pipe-separated type codes; ObterComReferenciaCruzada writes the same three codes as its
        /// own IN list to set pedeAdiantamento, so a change here has to be made there too.
        /// </summary>
        public const string TiposPagamentosAdiantamento = "A|H|R";
        /// <summary>
        /// Passed unchanged to SelRegistro.fSelecionados, so it carries the keys the selection
        /// starts with.
        /// </summary>
        public string Selecionados { get; set; }
        /// <summary>
        /// Within this class, SelCondicoesPagamentos is the only method that reads this value, and
        /// it reads it from the filter object rather than from this instance.
        /// </summary>
        public int Empresa { get; set; }

        /// <summary>
        /// Filters by pfiltro.Empresa and pfiltro.Selecionados, not by this instance, so callers
        /// can pass a separate filter object. The company number is formatted straight into the SQL
        /// text.
        /// </summary>
        public SelRegistro SelCondicoesPagamentos(FatCondicoesPagamentoModulo pfiltro, bool multiplaEscolha = false)
        {
            string cmd = $@"SELECT
                                CONDICAO AS Código,
                                DES_CONDICAO AS Descrição
                            FROM FAT_CONDICAO_PAGAMENTO
                            WHERE EMPRESA = {pfiltro.Empresa} ORDER BY CONDICAO";

            // fCampoChave and fCampoDescricao repeat the accented column aliases of the query
            // above, so renaming an alias there also requires changing these strings and Colunas.
            // fChaveTipoString false marks the key as non-text, which matches the numeric
            // CONDICAO.
            var sel = new SelRegistro()
            {
                fChaveTipoString = false,
                fCampoChave = "Código",
                fCampoDescricao = "Descrição",
                fSeparadorCampo = ".",
                fSeparadorRegistro = ",",
                fCommandText = cmd,
                Colunas = new string[] { "Código", "Descrição" },
                fIndice = 0,
                fMultiplaEscolha = multiplaEscolha,
                fSelecionados = pfiltro.Selecionados
            };

            // The query runs here, so the returned selector already holds its rows.
            sel.execute();
            return sel;
        }

        /// <summary>
        /// Uses a bound :empresa parameter and returns every term of that company ordered by code,
        /// with an empty list when the company has none.
        /// </summary>
        public List<ObterListaCondicoesPagamentoRS> ObterListaCondicoesPagamento(int empresa)
        {
            string cmd = @"SELECT CONDICAO Condicao,
				                DES_CONDICAO DesCondicao
			                FROM FAT_CONDICAO_PAGAMENTO
			                WHERE EMPRESA = :empresa
			                ORDER BY CONDICAO";

            return this.DbContext.ObterLista<ObterListaCondicoesPagamentoRS>(cmd, new { empresa });
        }

        /// <summary>
        /// Throws when the company has no term with this code, because GetCondicaoByEmpresa returns
        /// true for a missing row. Otherwise it returns the full row mapped onto
        /// FatCondicoesPagamentoModel.
        /// </summary>
        public FatCondicoesPagamentoModel ObterDetalheCondicoesPagamento(int empresa, int condicao)
        {
            if (GetCondicaoByEmpresa(empresa, condicao))
            {
                throw new Exception("A Condição de pagamento informada não existe");
            }

            // Each alias must match a property name of FatCondicoesPagamentoModel for mapping. The
            // same names are used as the bound parameters of the UPDATE in
            // AtualizaCondicaoPagamento, so a new column has to be added in both places.
            var comando = $@"SELECT  EMPRESA 	Empresa,
                                    CONDICAO 	Condicao,
                                    DES_CONDICAO 	DesCondicao,
                                    NROPAGAMENTOS 	NroPagamentos,
                                    PERACRESCIMO 	PerAcrescimo,
                                    PERDESCONTO 	PerDesconto,
                                    PERDES_ENCARGO 	PerDesEncargo,
                                    TIPO_PAGTO 	TipoPagto,
                                    CODIGO_ECF 	CodigoEcf,
                                    REVENDA_ORIGEM 	RevendaOrigem,
                                    ORIGEM 	Origem,
                                    GRUPO_PAGTO 	GrupoPagto,
                                    VAL_MINIMO_FATURAMENTO 	ValMinimoFaturamento,
                                    BLOQUEIA_CREDITO 	BloqueiaCredito,
                                    DIAS_MINIMO 	DiasMinimo,
                                    DIAS_MAXIMO 	DiasMaximo,
                                    SOLICITA_APROVACAO 	SolicitaAprovacao,
                                    POSICAO_PAGAMENTO_ECF 	PosicaoPagamentoEcf,
                                    CONTRA_APRESENTACAO 	ContraApresentacao,
                                    TIPO_CARTAO 	TipoCartao,
                                    CATEGORIAS_VALIDAS 	CategoriasValidas,
                                    DEVOLUCAO_AUTOMATICA 	DevolucaoAutomatica,
                                    DTA_BASE_PAGAMENTO 	DtaBasePagamento,
                                    PALAVRA_ADIANTAMENTO_NEGATIVO 	PalavraAdiantamentoNegativo,
                                    ADMIN_CARTAO_CRED 	AdminCartaoCred,
                                    CONSIDERA_DEFLACAO 	ConsideraDeflacao,
                                    RESTRICAO_NFE 	RestricaoNfe,
                                    TIPO_DATA_ADIANTAMENTO_CR 	TipoDataAdiantamentoCr,
                                    FINAME 	Finame,
                                    OBSERVACAO_ORCAMENTO 	ObservacaoOrcamento,
                                    BLOQUEAR_DESCONTO 	BloquearDesconto,
                                    REQUISITAR_NRO_PAC 	RequisitarNroPac,
                                    SOLICITA_DDBANCARIOS 	SolicitaDdbancarios,
                                    VERIFICA_AVALIACAO_USADO 	VerificaAvaliacaoUsado,
                                    QTDE_PARCELAS_CARTAO_MIN 	QtdeParcelasCartaoMin,
                                    QTDE_PARCELAS_CARTAO_MAX 	QtdeParcelasCartaoMax,
                                    COD_INSTIT_CONSORCIO 	CodInstitConsorcio,
                                    ENVIA_EMAIL_BOLETO_NF 	EnviaEmailBoletoNf,
                                    IMPRIME_DADOS_CHEQUE_DANFE 	ImprimeDadosChequeDanfe,
                                    COD_OPV 	CodOpv,
                                    UTILIZA_TAXA_ACESSORIOS 	UtilizaTaxaAcessorios,
                                    INDICADOR_TIPO_PAGAMENTO 	IndicadorTipoPagamento,
                                    PER_TAXA_ADICIONAL 	PerTaxaAdicional,
                                    INDICE 	Indice,
                                    INDICE_CUSTO_FINANC 	IndiceCustoFinanc,
                                    USA_LIMITE_DIAS_DESPESAS 	UsaLimiteDiasDespesas,
                                    CONFIRMA_CONDICAO_1VEZ 	ConfirmaCondicao1vez,
                                    USUARIO_APROV_COND_PORTARIA 	UsuarioAprovCondPortaria,
                                    DEVOLUCAO_AUTOMATICA_CARTAO 	DevolucaoAutomaticaCartao,
                                    UTILIZAR_TAXA_CARTAO_CUSTO 	UtilizarTaxaCartaoCusto,
                                    ENVIA_PAYHUB 	EnviaPayhub,
                                    NRO_DIAS_CONDICAO_FINAME 	NroDiasCondicaoFiname,
                                    FINANCIAMENTO_VEICULO 	FinanciamentoVeiculo,
                                    CONSORCIO_VEICULO	ConsorcioVeiculo,
                                    CONDICAO_PAGAMENTO_AVALIACAO CondicaoPagamentoAvaliacao,                                    
                                    CONSIDERAR_NA_COMISSAO	ConsiderarComissao,
                                    MEIO_PAGAMENTO_PAF_NFCE_SC MeioPagamentoPafNFSC,
                                    MEIO_PAGAMENTO MeioPagamento,
                                    SCA_TIPO_FINANCIAMENTO ScaTipoFinanciamento, 
                                    CONDICAO_ESPECIAL CondicaoEspecial,
                                    QTDE_PARCELAS_ESPECIAL QuantidadeParcelasEspecial,
                                    DIA_ESPECIFICO_ESPEC DiaEspecificoEspecial,
                                    INTERV_DIAS_ESPECIAL IntervaloDiasEspecial,
                                    DIA_SEMANA_ESPECIAL DiaSemanaEspecial,
                                    CARENCIA_ESPECIAL CarenciaEspecial,
                                    TIPO_RETORNO TipoRetorno,
                                    VERIFICA_CREDITO_DEPS VerificaCreditoDeps,
                                    SUBTRAIR_CONDICAO_NEGATIVA SubtraiCondicaoNegativa
			                FROM FAT_CONDICAO_PAGAMENTO
			                WHERE EMPRESA = {empresa} 
                                    AND CONDICAO = {condicao}
			                ORDER BY CONDICAO";

            // Obter maps the single row matched by company and code; the existence check above has
            // already ruled out an empty result.
            return Conexao.GetInstance().Obter<FatCondicoesPagamentoModel>(comando);
        }

        /// <summary>
        /// Rejects a null model, then rejects a term that already exists. It inserts only the key,
        /// description, type and return type, and fixes BLOQUEIA_CREDITO and SOLICITA_APROVACAO at
        /// 'N'. The remaining columns get whatever the table supplies until
        /// AtualizaCondicaoPagamento writes them.
        /// </summary>
        public void InserirCondicoesPagamento(FatCondicoesPagamentoModel condicoesPagamento)
        {
            ValidaCondicoesPagamento(TipoOperacaoSQL.Inserir, condicoesPagamento);

            // GetCondicaoByEmpresa returns false when a row is found, so this branch runs only for
            // a duplicate company and code pair.
            if (!GetCondicaoByEmpresa(Convert.ToInt32(condicoesPagamento.Empresa), Convert.ToInt32(condicoesPagamento.Condicao)))
            {
                throw new SystemException("A Condição de pagamento informada já existe");
            }

            var comando = @"INSERT INTO FAT_CONDICAO_PAGAMENTO (EMPRESA, 
									 CONDICAO, 
									 DES_CONDICAO,
									 TIPO_PAGTO,
                                     BLOQUEIA_CREDITO,
                                     SOLICITA_APROVACAO,
                                     TIPO_RETORNO)
								 VALUES (:Empresa,
                                         :Condicao,
                                         :DesCondicao,
                                         :TipoPagto,
                                         'N',
                                         'N',
                                         :TipoRetorno)";

            // The description is stored in upper case, so a null DesCondicao throws a
            // NullReferenceException before anything is written.
            DbContext.Execute(comando, new { condicoesPagamento.Empresa, condicoesPagamento.Condicao, DesCondicao = condicoesPagamento.DesCondicao.ToUpper(), condicoesPagamento.TipoPagto, condicoesPagamento.TipoRetorno });
            // Logged as operation "I" under the key "empresa-condicao", for example "1-10". The
            // same model is passed as both the before and the after image because no earlier row
            // exists.
            _funcoesGerais.GravaLogAlteracao(Convert.ToInt32(condicoesPagamento.Empresa), 1, "I", "FAT_CONDICAO_PAGAMENTO",
                $"{condicoesPagamento.Empresa}-{condicoesPagamento.Condicao}", condicoesPagamento, condicoesPagamento);

            // A term of type 'F' starts with one default instalment row of 1 day and 100 percent
            // amortisation. For example, company 1 with term 10 inserts (1, 10, 1, 100).
            if (condicoesPagamento.TipoPagto == "F")
            {
                comando = $@"insert into FAT_CONDICAO_DIAS
                                    (EMPRESA, CONDICAO, QUANTIDADE_DIAS, PERAMORTIZA)
                                values
                                    ({condicoesPagamento.Empresa}, {condicoesPagamento.Condicao}, 1, 100)";
                Conexao.GetInstance().ManipulasiData(comando);
            }
        }

        /// <summary>
        /// CondicaoAntiga is the code currently stored, and condicoesPagamento.Condicao may hold a
        /// new code. The UPDATE can therefore rename the key, and the instalment rows are deleted,
        /// moved or created afterwards to match the new type and code.
        /// </summary>
        public void AtualizaCondicaoPagamento(FatCondicoesPagamentoModel condicoesPagamento, int CondicaoAntiga)
        {
            // Checks that the old code exists; the new code is not checked for an existing row
            // before the key is rewritten.
            if (GetCondicaoByEmpresa(Convert.ToInt32(condicoesPagamento.Empresa), Convert.ToInt32(CondicaoAntiga)))
            {
                throw new Exception("A Condição de pagamento informada não existe");
            }

            // The stored row before any change; its type decides below whether instalment rows are
            // dropped or moved.
            FatCondicoesPagamentoModel condicaoAntiga = ObterDetalheCondicoesPagamento(Convert.ToInt32(condicoesPagamento.Empresa), CondicaoAntiga);

            // Instalment rows apply only to type 'F'. When a term leaves 'F', its rows under the
            // old code are deleted before the main row is updated.
            if (condicaoAntiga.TipoPagto == "F" && condicaoAntiga.TipoPagto != condicoesPagamento.TipoPagto)
            {
                string comando = $@"delete from FAT_CONDICAO_DIAS
                                    where
                                     EMPRESA = {condicoesPagamento.Empresa} and
                                     CONDICAO = {CondicaoAntiga} ";
                Conexao.GetInstance().ManipulasiData(comando);
            }

            // Reads the same main row as condicaoAntiga, since only FAT_CONDICAO_DIAS can have
            // changed in between. This copy becomes the before image in the change log.
            FatCondicoesPagamentoModel condicaoBeforeSave = ObterDetalheCondicoesPagamento(Convert.ToInt32(condicoesPagamento.Empresa), CondicaoAntiga);

            // SET includes EMPRESA and CONDICAO so the key itself can change, while the WHERE
            // clause selects the row by the old code formatted into the text. Every other column
            // is overwritten from the model, including columns the caller left at their default
            // values.
            var comando1 = $@"UPDATE FAT_CONDICAO_PAGAMENTO SET
                                        EMPRESA = :Empresa, 
                                        CONDICAO = :Condicao, 
                                        DES_CONDICAO = :DesCondicao,
                                        NROPAGAMENTOS = :NroPagamentos,
                                        PERACRESCIMO = :PerAcrescimo,
                                        PERDESCONTO = :PerDesconto,
                                        PERDES_ENCARGO = :PerDesEncargo,
                                        TIPO_PAGTO = :TipoPagto,
                                        CODIGO_ECF= :CodigoEcf,
                                        REVENDA_ORIGEM = :RevendaOrigem,
                                        ORIGEM = :Origem,
                                        GRUPO_PAGTO = :GrupoPagto,
                                        VAL_MINIMO_FATURAMENTO = :ValMinimoFaturamento,
                                        BLOQUEIA_CREDITO = :BloqueiaCredito,
                                        DIAS_MINIMO = :DiasMinimo,
                                        DIAS_MAXIMO = :DiasMaximo,
                                        SOLICITA_APROVACAO = :SolicitaAprovacao,
                                        POSICAO_PAGAMENTO_ECF = :PosicaoPagamentoEcf,
                                        CONTRA_APRESENTACAO = :ContraApresentacao,
                                        TIPO_CARTAO = :TipoCartao,
                                        CATEGORIAS_VALIDAS = :CategoriasValidas,
                                        DEVOLUCAO_AUTOMATICA = :DevolucaoAutomatica,
                                        DTA_BASE_PAGAMENTO = :DtaBasePagamento,
                                        PALAVRA_ADIANTAMENTO_NEGATIVO = :PalavraAdiantamentoNegativo,
                                        ADMIN_CARTAO_CRED = :AdminCartaoCred,					 
                                        CONSIDERA_DEFLACAO = :ConsideraDeflacao,
                                        RESTRICAO_NFE = :RestricaoNfe, 
                                        TIPO_DATA_ADIANTAMENTO_CR = :TipoDataAdiantamentoCr,
                                        FINAME = :Finame,
                                        OBSERVACAO_ORCAMENTO = :ObservacaoOrcamento,
                                        BLOQUEAR_DESCONTO = :BloquearDesconto,
                                        REQUISITAR_NRO_PAC = :RequisitarNroPac,
                                        SOLICITA_DDBANCARIOS = :SolicitaDdbancarios,
                                        VERIFICA_AVALIACAO_USADO = :VerificaAvaliacaoUsado,
                                        QTDE_PARCELAS_CARTAO_MIN = :QtdeParcelasCartaoMin, 
                                        QTDE_PARCELAS_CARTAO_MAX = :QtdeParcelasCartaoMax, 
                                        COD_INSTIT_CONSORCIO = :CodInstitConsorcio,
                                        ENVIA_EMAIL_BOLETO_NF = :EnviaEmailBoletoNf, 
                                        IMPRIME_DADOS_CHEQUE_DANFE = :ImprimeDadosChequeDanfe, 
                                        COD_OPV = :CodOpv,
                                        UTILIZA_TAXA_ACESSORIOS = :UtilizaTaxaAcessorios,
                                        INDICADOR_TIPO_PAGAMENTO = :IndicadorTipoPagamento,
                                        PER_TAXA_ADICIONAL = :PerTaxaAdicional, 
                                        INDICE = :Indice,
                                        INDICE_CUSTO_FINANC = :IndiceCustoFinanc,
                                        USA_LIMITE_DIAS_DESPESAS = :UsaLimiteDiasDespesas,
                                        CONFIRMA_CONDICAO_1VEZ = :ConfirmaCondicao1vez,
                                        USUARIO_APROV_COND_PORTARIA = :UsuarioAprovCondPortaria,
                                        DEVOLUCAO_AUTOMATICA_CARTAO = :DevolucaoAutomaticaCartao,
                                        UTILIZAR_TAXA_CARTAO_CUSTO = :UtilizarTaxaCartaoCusto,
                                        ENVIA_PAYHUB = :EnviaPayhub,
                                        NRO_DIAS_CONDICAO_FINAME = :NroDiasCondicaoFiname,					 
                                        FINANCIAMENTO_VEICULO = :FinanciamentoVeiculo,
                                        CONSORCIO_VEICULO = :ConsorcioVeiculo,
                                        CONDICAO_PAGAMENTO_AVALIACAO = :CondicaoPagamentoAvaliacao,                                        
                                        CONSIDERAR_NA_COMISSAO = :ConsiderarComissao,
                                        MEIO_PAGAMENTO_PAF_NFCE_SC = :MeioPagamentoPafNFSC,
                                        MEIO_PAGAMENTO = :MeioPagamento,
                                        SCA_TIPO_FINANCIAMENTO = :ScaTipoFinanciamento,
                                        CONDICAO_ESPECIAL = :CondicaoEspecial,
                                        QTDE_PARCELAS_ESPECIAL = :QuantidadeParcelasEspecial,
                                        DIA_ESPECIFICO_ESPEC = :DiaEspecificoEspecial,
                                        INTERV_DIAS_ESPECIAL = :IntervaloDiasEspecial,
                                        DIA_SEMANA_ESPECIAL = :DiaSemanaEspecial,
                                        CARENCIA_ESPECIAL = :CarenciaEspecial,
                                        TIPO_RETORNO = :TipoRetorno,
                                        VERIFICA_CREDITO_DEPS = :VerificaCreditoDeps,
                                        SUBTRAIR_CONDICAO_NEGATIVA = :SubtraiCondicaoNegativa
		                WHERE
			                EMPRESA = {condicoesPagamento.Empresa} AND 
			                CONDICAO = {CondicaoAntiga}";

            // The whole model is the parameter object, so each :Name placeholder is bound from the
            // property with the same name.
            DbContext.Execute(comando1, condicoesPagamento);
            // Logged as operation "A" under the new key. The before image comes from the row read
            // before the update.
            _funcoesGerais.GravaLogAlteracao(Convert.ToInt32(condicoesPagamento.Empresa), 1, "A", "FAT_CONDICAO_PAGAMENTO",
                $"{condicoesPagamento.Empresa}-{condicoesPagamento.Condicao}", condicaoBeforeSave, condicoesPagamento);
            // A term that stays 'F' under a new code takes its instalment rows along to the new code.
            if (condicaoAntiga.TipoPagto == "F" && condicoesPagamento.TipoPagto == "F" && Convert.ToInt32(condicoesPagamento.Condicao) != CondicaoAntiga)
            {
                // The anonymous object supplies :CondicaoAntiga by its variable name, so renaming
                // that parameter would break the binding.
                DbContext.Execute(@"update FAT_CONDICAO_DIAS
                                    set CONDICAO = :Condicao
                                    where
                                     EMPRESA = :Empresa and
                                     CONDICAO = :CondicaoAntiga ", new { condicoesPagamento.Condicao, condicoesPagamento.Empresa, CondicaoAntiga });
            }
            // A new FatCondicaoDiasModulo is created on each call; it only reads the instalment
            // rows for the new key.
            FatCondicaoDiasModulo condicaoDiasModulo = new FatCondicaoDiasModulo();
            // Looked up under the new code after the update and after any instalment rows were
            // moved to it, so a fresh default row is added only when none exist.
            var condicoesDias = condicaoDiasModulo.ObterListaCondicoesDias(Convert.ToInt32(condicoesPagamento.Empresa), Convert.ToInt32(condicoesPagamento.Condicao));
            // For example, a term changed from 'A' to 'F' has no instalment rows, so cont is 0 and
            // the default row is inserted. A term that stays 'F' under the same code keeps its
            // rows, so nothing is added.
            int cont = condicoesDias.Count;
            if (condicoesPagamento.TipoPagto == "F" && cont < 1)
            {
                var comando2 = $@"insert into FAT_CONDICAO_DIAS
                                    (EMPRESA, CONDICAO, QUANTIDADE_DIAS, PERAMORTIZA)
                                values
                                    ({condicoesPagamento.Empresa}, {condicoesPagamento.Condicao}, 1, 100)";
                Conexao.GetInstance().ManipulasiData(comando2);
            }
        }

        /// <summary>
        /// Deletes the instalment rows first and then the main row, and logs operation "E" with the
        /// deleted row as both images. A missing term throws before anything is removed.
        /// </summary>
        public void DeleteCondicaoPagamento(int empresa, int condicao)
        {
            var configuracoes = new FatCondicoesPagamentoModel
            {
                Empresa = empresa,
                Condicao = condicao
            };

            ValidaCondicoesPagamento(TipoOperacaoSQL.Excluir, configuracoes);

            if (GetCondicaoByEmpresa(empresa, condicao))
            {
                throw new Exception("A Condição de pagamento informada não existe");
            }

            // The instalment rows go first, so that no FAT_CONDICAO_DIAS rows remain for a code
            // that no longer exists.
            var comando2 = $@"delete from FAT_CONDICAO_DIAS
                                    where
                                     EMPRESA = {empresa} and
                                     CONDICAO = {condicao} ";
            Conexao.GetInstance().ManipulasiData(comando2);

            // Read before the DELETE, because afterwards the row is gone and the log would have
            // nothing to record.
            FatCondicoesPagamentoModel condicaoSave = ObterDetalheCondicoesPagamento(empresa, condicao);

            var comando = "DELETE FROM FAT_CONDICAO_PAGAMENTO WHERE EMPRESA = :empresa and CONDICAO = :condicao";
            DbContext.Execute(comando, new { empresa, condicao });
            _funcoesGerais.GravaLogAlteracao(empresa, 1, "E", "FAT_CONDICAO_PAGAMENTO",
                $"{empresa}-{condicao}", condicaoSave, condicaoSave);
        }

        /// <summary>
        /// The name suggests the opposite of what it returns: it gives true when the company and
        /// code pair has no row and false when at least one exists. Callers throw "não existe" on
        /// true and "já existe" on false.
        /// </summary>
        private bool GetCondicaoByEmpresa(int empresa, int condicao)
        {
            var comando = $@"SELECT CONDICAO Condicao,
				DES_CONDICAO DesCondicao
			FROM FAT_CONDICAO_PAGAMENTO
			WHERE EMPRESA = {empresa} 
            AND CONDICAO = {condicao}
			ORDER BY CONDICAO";

            var result = Conexao.GetInstance().ObterLista<ObterListaCondicoesPagamentoRS>(comando);

            return result.Count == 0;
        }

        /// <summary>
        /// Only a null model is rejected, with an ErrException; none of the model's fields is
        /// checked for any operation.
        /// </summary>
        private void ValidaCondicoesPagamento(TipoOperacaoSQL operacao, FatCondicoesPagamentoModel condicaoPagamento)
        {
            if (condicaoPagamento is null)
            {
                throw new ErrException("Objeto não pode ser nulo!");
            }
        }

        /// <summary>
        /// With Comando 'T' (the default) the method returns TIPO_PAGTO. Any other character, such
        /// as 'D', returns DES_CONDICAO instead.
        /// </summary>
        public string ObterTipoPagto(int Empresa, int Condicao, char Comando = 'T')
        {
            string comando =
              $@" select {(Comando == 'T' ? "TIPO_PAGTO" : "DES_CONDICAO")}
                            from FAT_CONDICAO_PAGAMENTO
                           where EMPRESA = {Empresa}
                             and CONDICAO = {Condicao}";

            return Conexao.GetInstance().GetScalar<string>(comando, null);
        }

        /// <summary>
        /// Returns the terms linked to revendaIntegracao through FAT_REFCRUZADA_PAGTO, each with
        /// text flags for advance payment, consortium and appraisal. The appraisal flag is computed
        /// only when that dealership's brand is "TOYO", and its list is read from TOY_PARAMETRO
        /// keyed by revenda, which defaults to 0, not by revendaIntegracao.
        /// </summary>
        public List<FatCondicoesPagamentoListaModel> ObterComReferenciaCruzada(int empresa, int revendaIntegracao, List<string> tiposTransacao = null, string tipoPagto = null, int revenda = 0)
        {            
            // Every row gets pedeAvaliacao 'false' unless the branch below replaces this clause.
            string clausulaPedeAvaliacao = " 'false' as pedeAvaliacao ";
            
            string marca = new GerRevendaModulo().ObterMarca(empresa, revendaIntegracao);
            if (marca == "TOYO")
            {
                // Selrozo
                string comando = $@"select coalesce(CONDICAO_PAGAMENTO_AVALIACAO, '') as condicaoPagamentoAvaliacao
                                  from TOY_PARAMETRO
                                 where EMPRESA = {empresa}
                                   and REVENDA = {revenda}";

                // The value is placed in the SQL as written, so it has to be a comma-separated
                // list of codes. For example, "3,7" produces "FCP.CONDICAO in (3,7)" in the clause
                // below.
                var condicaoPagamentoAvaliacao = Conexao.GetInstance().GetScalar<string>(comando);

                // An empty or null setting keeps the default clause, so no term asks for an
                // appraisal.
                if (!String.IsNullOrEmpty(condicaoPagamentoAvaliacao)) {
                    clausulaPedeAvaliacao = $"case when FCP.CONDICAO in ({condicaoPagamentoAvaliacao}) then 'true' else 'false' end as pedeAvaliacao";
                }
            }

            // distinct collapses a term that is linked to the dealership by several
            // cross-reference rows, for example rows with different TIPO_TRANSACAO, into a single
            // row. The flags are returned as the strings 'true' and 'false'.
            string cmd = $@"select distinct 
                                   FCP.CONDICAO condicao, 
			                       FCP.DES_CONDICAO desCondicao,
                                   case when FCP.TIPO_PAGTO in ('A', 'H', 'R') then 'true' else 'false' end as pedeAdiantamento,
                                   case when coalesce(FCP.CONSORCIO_VEICULO, 'N') = 'S' then 'true' else 'false' end as pedeConsorcio,
                                   {clausulaPedeAvaliacao}
                            from FAT_CONDICAO_PAGAMENTO FCP
                            inner join FAT_REFCRUZADA_PAGTO FRP on (FCP.EMPRESA = FRP.EMPRESA 
                                                               and FCP.CONDICAO = FRP.CONDICAO)
                            where FRP.EMPRESA = {empresa}
                             and FRP.REVENDA = {revendaIntegracao}";
            // A null list leaves the transaction type unfiltered; otherwise ConcatToString
            // supplies the IN list contents.
            if (tiposTransacao != null)
            {
                cmd += "    and FRP.TIPO_TRANSACAO in (" + tiposTransacao.ConcatToString() + ")";
            }

            // A blank or whitespace tipoPagto leaves the type unfiltered; any other value is
            // compared after Quoted formats it as a literal.
            if (!string.IsNullOrWhiteSpace(tipoPagto))
            {
                cmd += "    and FCP.TIPO_PAGTO = " + tipoPagto.Quoted();
            }

            return Conexao.GetInstance().ObterLista<FatCondicoesPagamentoListaModel>(cmd);
        }

        /// <summary>
        /// Static, so it needs no instance state and reads through the shared connection with the
        /// values formatted into the query.
        /// </summary>
        public static string ObterDescricao(int empresa, int condicao)
        {
            string comando = $@"SELECT DES_CONDICAO FROM FAT_CONDICAO_PAGAMENTO WHERE EMPRESA = {empresa} and CONDICAO = {condicao}";

            return Conexao.GetInstance().GetScalar<string>(comando);
        }

        /// <summary>
        /// Counts the matching rows instead of reading one, so a missing term gives false rather
        /// than an empty value.
        /// </summary>
        public static bool ExisteCondicao(int empresa, int condicao)
        {
            string comando = $@"select count(0) from FAT_CONDICAO_PAGAMENTO where EMPRESA = {empresa} and CONDICAO = {condicao} ";
            return Conexao.GetInstance().GetScalar<int>(comando) > 0;
        }

        /// <summary>
        /// A null CONSORCIO_VEICULO counts as 'N', so only terms explicitly set to 'S' return true.
        /// </summary>
        public static bool CondicaoConsorcio(int empresa, int condicao)
        {
            string comando = $@"select count(0) from FAT_CONDICAO_PAGAMENTO where EMPRESA = {empresa} and CONDICAO = {condicao} and coalesce(CONSORCIO_VEICULO, 'N') = 'S' ";
            return Conexao.GetInstance().GetScalar<int>(comando) > 0;
        }

        public bool LiberarScaTipoFinanciamento(string marca)
        {
            // Upper-casing first makes "sca" match as well, and a null marca throws at ToUpper.
            return marca.ToUpper() == "SCA" ? true : false;
        }

        /// <summary>
        /// Filtra as condições pagamentos do tipo 'N'
        /// </summary>
        /// <param name="Empresa">Empresa</param>
        /// <returns>Lista de Condições de pagamento</returns>
        public List<ObterListaCondicoesPagamentoRS> RetornaListaCondicaoPagamentoTipoN(int Empresa)
        {
            // Unlike the other lists in this class, this one is ordered by description rather than
            // by code.
            var comando = @" SELECT CONDICAO Condicao,
				                DES_CONDICAO DesCondicao
			                FROM FAT_CONDICAO_PAGAMENTO
			                WHERE EMPRESA = :Empresa
                                 AND TIPO_PAGTO = 'N'
			                ORDER BY DES_CONDICAO";

            return DbContext.ObterLista<ObterListaCondicoesPagamentoRS>(comando, new { Empresa });
        }

        public bool MostrarCampoInstitConsorcio(int empresa, int revenda)
        {
            var comando = @"SELECT UTILIZA_MYHONDA
                         FROM HON_PARAMETRO
                         WHERE EMPRESA = :empresa 
                         AND REVENDA = :revenda
                ";

            // Only the value 'S' returns true; any other value, including null, returns false.
            return DbContext.ObterScalar<char?>(comando, new { empresa, revenda }) == 'S';
        }

        public char ObterTipoPagamento(int empresa, int condicao)
        {
            var comando = @"SELECT TIPO_PAGTO
                    FROM FAT_CONDICAO_PAGAMENTO
                    WHERE EMPRESA = :empresa
                    AND CONDICAO = :condicao";

            // Returns the type as a single character, unlike ObterTipoPagto, which returns it as a
            // string.
            return DbContext.ObterScalar<char>(comando, new {empresa, condicao});
        }

        public bool ExibirNovasFormasPagamento(int? empresa = null, int? revenda = null)
        {
            // The parameter holds a start date as text; with no value configured, the new payment
            // forms stay hidden.
            var dataInicioVigencia = _funcoesGerais.ObterParametroNaGerParamCoringa("IT20204.002_PROD_MEIOPAGTO", empresa, revenda);
            
            if (String.IsNullOrEmpty(dataInicioVigencia))
            {
                return false;
            }
            
            DateTime dataConfigurada;
            // Parsed with the pt-BR culture, so the text is read day first, then month.
            bool dataValida = DateTime.TryParse(dataInicioVigencia, CultureInfo.CreateSpecificCulture("pt-BR"), DateTimeStyles.None, out dataConfigurada);
            // True only from the configured moment onward, compared with local time; text that
            // cannot be parsed gives false.
            return (dataValida && DateTime.Now >= dataConfigurada);
        }

        public bool ExibirAbaCodOpv(FormaPagtoBaseRequestModel request)
        {
            string marca = new GerRevendaModulo().ObterMarca(request.Empresa, request.Revenda);
            if (marca == null) return false;

            // marca is not null here. The pattern accepts exactly one of the two codes, ignoring
            // case, and the one-second timeout limits how long the match may run.
            return Regex.IsMatch(string.Format("{0}", marca), "^(CITR|PEUG)$", RegexOptions.IgnoreCase, TimeSpan.FromSeconds(1));
        }

        /// <summary>
        /// Builds a new dictionary on every call, keyed by the short code with its display label,
        /// so callers can change the result without affecting later calls.
        /// </summary>
        public Dictionary<string, string> ItensCodOpv()
        {
            var itensCodOpv = new Dictionary<string, string>
            {
                { "C", "Cheque à Vista" },
                { "CA", "Cheque Administratico" },
                { "CC", "Cartão de Crédito" },
                { "D", "Dinheiro" },
                { "TA", "TED" },
                { "DA", "DOC" },
                { "DE", "Depósito Bancário" },
                { "L", "Leasing" },
                { "CO", "Consórcio" },
                { "O", "Outros" },
                { "F", "Financiamento" },
                { "V", "Veículo Troca" },
                { "TR", "Troco" },
            };

            return itensCodOpv;
        }

        /// <summary>
        /// Shared by this instance's methods for writing change logs and reading the payment
        /// parameter; static methods cannot reach it.
        /// </summary>
        private readonly FuncoesGerais _funcoesGerais = new FuncoesGerais();
    }
}
