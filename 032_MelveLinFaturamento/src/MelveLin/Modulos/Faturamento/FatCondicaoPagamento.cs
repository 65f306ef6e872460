/*
 * Reads payment conditions from the FAT_CONDICAO_PAGAMENTO table, where each row is keyed by
 * company (EMPRESA) and condition code (CONDICAO). A static builder fills and runs a SelRegistro
 * code/description picker for one company, using the instance's empresa and Selecionados
 * properties as its filter and preselection. The instance methods query single columns or a whole
 * row through the DbContext inherited from BaseModulo, and each call stands alone. The last method
 * derives a day count for the ICMS ST payment from the condition's base-date setting.
 */
using System;
using System.Collections.Generic;
using MelveLin.Utils;
using System.Data;
using static Dapper.SqlMapper;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Infra.Modulos;
using MelveLin.Infra.Interfaces;
using MelveLin.DTO.Models.VeiculoCompartilhado;
using MelveLin.DTO.Models.Pecas;
using MelveLin.Faturamento.Modulo;

namespace MelveLin.Modulos.Faturamento
{
    /// <summary>
    /// Instances either carry a company for the picker (first constructor) or a database context
    /// for the query methods (second constructor); the query methods take company and condition as
    /// arguments and ignore the empresa property.
    /// </summary>
    public class FatCondicaoPagamento : BaseModulo
    {
        /// <summary>
        /// Company interpolated into the picker queries of cases 0 to 3 and bound as :empresa in
        /// cases 4 and 5.
        /// </summary>
        public int empresa { get; set; }
        /// <summary>
        /// Passed unchanged to fSelecionados so the picker starts with these codes already chosen.
        /// </summary>
        public string Selecionados { get; set; }
        /// <summary>
        /// Calls base() without a context, so this form suits the static picker builder, which
        /// reads only empresa and Selecionados.
        /// </summary>
        public FatCondicaoPagamento(int empresa) : base()
        {
            this.empresa = empresa;
        }
        /// <summary>
        /// Passes the given context, or null when none is supplied, to BaseModulo; the query
        /// methods below go through the resulting DbContext.
        /// </summary>
        public FatCondicaoPagamento(IMelveLinDbContext dbContext = null) : base(dbContext)
        {

        }
        /// <summary>
        /// Indicie chooses the query: 0 lists every condition of the company with multiple choice;
        /// 1 keeps TIPO_PAGTO 'F'; 3 keeps TIPO_PAGTO 'A'; 2 and 4 add ordering and a description
        /// field; 5 is the unordered, parameter-bound form. Any other value leaves the command text
        /// empty.
        /// </summary>
        public static SelRegistro SelRegistroFatCondicaoPagamento(FatCondicaoPagamento pFiltro, int Indicie = 0)
        {
            string sBuscaDados = "";
            SelRegistro SelecaoDeRegistros = new SelRegistro();
            // The key column is marked as non-string, and the separators set next are the ones the
            // picker uses between fields and between records.
            SelecaoDeRegistros.fChaveTipoString = false;
            SelecaoDeRegistros.fCampoChave = "Código";
            SelecaoDeRegistros.fSeparadorCampo = ".";
            SelecaoDeRegistros.fSeparadorRegistro = ", ";

            switch (Indicie)
            {
                case 0:
                    // Cases 0 to 3 write the company number straight into the SQL text, while
                    // cases 4 and 5 pass it through SelecaoDeRegistros.Parameters instead.
                    sBuscaDados = $" select CONDICAO,                      DES_CONDICAO              from FAT_CONDICAO_PAGAMENTO  where EMPRESA = {pFiltro.empresa}";
                    SelecaoDeRegistros.fMultiplaEscolha = true;
                    break;
                case 1:
                    sBuscaDados = $" select CONDICAO,                      DES_CONDICAO              from FAT_CONDICAO_PAGAMENTO  where EMPRESA = {pFiltro.empresa}" +
                              "AND TIPO_PAGTO = 'F'" +
                              "ORDER BY CONDICAO";
                    SelecaoDeRegistros.fMultiplaEscolha = false;
                    break;
                case 2:
                    sBuscaDados = $" select CONDICAO,                      DES_CONDICAO              from FAT_CONDICAO_PAGAMENTO  where EMPRESA = {pFiltro.empresa} ORDER BY CONDICAO";
                    SelecaoDeRegistros.fMultiplaEscolha = false;
                    SelecaoDeRegistros.fCampoDescricao = "Descrição";
                    break;
                case 3:
                    sBuscaDados = $" select CONDICAO,                      DES_CONDICAO              from FAT_CONDICAO_PAGAMENTO  where EMPRESA = {pFiltro.empresa}" +
                              "AND TIPO_PAGTO = 'A' ORDER BY CONDICAO";
                    SelecaoDeRegistros.fMultiplaEscolha = false;
                    SelecaoDeRegistros.fCampoDescricao = "Descrição";
                    break;
                case 4:
                    // ORDER BY 2 sorts on the second selected column, DES_CONDICAO, so this list
                    // comes out alphabetical by description rather than by code.
                    sBuscaDados = @$"SELECT CONDICAO, DES_CONDICAO FROM FAT_CONDICAO_PAGAMENTO
                                     WHERE EMPRESA = :empresa ORDER BY 2";
                    SelecaoDeRegistros.Parameters = new { empresa = pFiltro.empresa };
                    SelecaoDeRegistros.fMultiplaEscolha = false;
                    SelecaoDeRegistros.fCampoDescricao = "Descrição";
                    break;
                case 5:
                    sBuscaDados = @$" select CONDICAO, DES_CONDICAO
                                       from FAT_CONDICAO_PAGAMENTO
                                      where EMPRESA = :empresa";
                    SelecaoDeRegistros.Parameters = new { empresa = pFiltro.empresa };
                    SelecaoDeRegistros.fMultiplaEscolha = false;
                    SelecaoDeRegistros.fCampoDescricao = "Descrição";
                    break;
            }

            // These settings are shared by every case and must be in place before execute(), which
            // runs the command built above.
            SelecaoDeRegistros.fCommandText = sBuscaDados;
            SelecaoDeRegistros.Colunas = new string[] { "Código", "Descrição" };
            SelecaoDeRegistros.fIndice = 0;
            SelecaoDeRegistros.fSelecionados = pFiltro.Selecionados;
            SelecaoDeRegistros.execute();

            return SelecaoDeRegistros;
        }
        /// <summary>
        /// Returns true only when CONSORCIO_VEICULO is exactly "S". Any other value gives false,
        /// and so does a null result.
        /// </summary>
        public bool RetornaValidacaoConsorcio(int empresa, int condicao)
        {
            string query = @$"SELECT CONSORCIO_VEICULO FROM FAT_CONDICAO_PAGAMENTO where EMPRESA = :empresa and CONDICAO = :condicao";

            string CONSORCIO_VEICULO = DbContext.Obter<string>(query, new { empresa, condicao });

            if (CONSORCIO_VEICULO == "S")
                return true;
            else return false;
        }

        /// <summary>
        /// Each column is aliased to a property name of FatCondicaoPagamentoModel so the row maps
        /// by name. The optional transaction lets a caller read the condition inside its own open
        /// transaction.
        /// </summary>
        public FatCondicaoPagamentoModel GetCondicaoPagamento(int empresa, int condicao, IDbTransaction transaction = null)
        {
            string query = @$" SELECT EMPRESA Empresa,
                                CONDICAO Condicao,
			                                                                DES_CONDICAO DesCondicao,
                                                                                    NROPAGAMENTOS Nropagamentos,
			                                                                PERACRESCIMO Peracrescimo,
                                                                                    PERDESCONTO Perdesconto,
			                                                                PERDES_ENCARGO PerdesEncargo,
                                                                                    TIPO_PAGTO TipoPagto,
			                                                                CODIGO_ECF CodigoEcf,
                                                                                    REVENDA_ORIGEM RevendaOrigem,
			                                                                ORIGEM Origem,
                                                                                    GRUPO_PAGTO GrupoPagto,
			                                                                VAL_MINIMO_FATURAMENTO ValMinimoFaturamento,
                                                                                    BLOQUEIA_CREDITO BloqueiaCredito,
			                                                                DIAS_MINIMO DiasMinimo,
                                                                                    DIAS_MAXIMO DiasMaximo,
			                                                                SOLICITA_APROVACAO SolicitaAprovacao,
                                                                                    POSICAO_PAGAMENTO_ECF PosicaoPagamentoEcf,
			                                                                CONTRA_APRESENTACAO ContraApresentacao,
                                                                                    TIPO_CARTAO TipoCartao,
			                                                                CATEGORIAS_VALIDAS CategoriasValidas,
                                                                                    DEVOLUCAO_AUTOMATICA DevolucaoAutomatica,
			                                                                DTA_BASE_PAGAMENTO DtaBasePagamento,
                                                                                    PALAVRA_ADIANTAMENTO_NEGATIVO PalavraAdiantamentoNegativo,
			                                                                ADMIN_CARTAO_CRED AdminCartaoCred,
                                                                                    CONSIDERA_DEFLACAO ConsideraDeflacao,
			                                                                RESTRICAO_NFE RestricaoNfe,
                                                                                    TIPO_DATA_ADIANTAMENTO_CR TipoDataAdiantamentoCr,
			                                                                FINAME Finame,
                                                                                    OBSERVACAO_ORCAMENTO ObservacaoOrcamento,
			                                                                BLOQUEAR_DESCONTO BloquearDesconto,
                                                                                    REQUISITAR_NRO_PAC RequisitarNroPac,
			                                                                SOLICITA_DDBANCARIOS SolicitaDdbancarios,
                                                                                    VERIFICA_AVALIACAO_USADO VerificaAvaliacaoUsado,
			                                                                QTDE_PARCELAS_CARTAO_MIN QtdeParcelasCartaoMin,
                                                                                    QTDE_PARCELAS_CARTAO_MAX QtdeParcelasCartaoMax,
			                                                                COD_INSTIT_CONSORCIO CodInstitConsorcio,
                                                                                    ENVIA_EMAIL_BOLETO_NF EnviaEmailBoletoNf,
			                                                                IMPRIME_DADOS_CHEQUE_DANFE ImprimeDadosChequeDanfe,
                                                                                    COD_OPV CodOpv,
			                                                                UTILIZA_TAXA_ACESSORIOS UtilizaTaxaAcessorios,
                                                                                    INDICADOR_TIPO_PAGAMENTO IndicadorTipoPagamento,
			                                                                PER_TAXA_ADICIONAL PerTaxaAdicional,
                                                                                    INDICE Indice,
			                                                                INDICE_CUSTO_FINANC IndiceCustoFinanc,
                                                                                    USA_LIMITE_DIAS_DESPESAS UsaLimiteDiasDespesas,
			                                                                CONFIRMA_CONDICAO_1VEZ ConfirmaCondicao1vez,
                                                                                    USUARIO_APROV_COND_PORTARIA UsuarioAprovCondPortaria,
			                                                                DEVOLUCAO_AUTOMATICA_CARTAO DevolucaoAutomaticaCartao,
                                                                                    UTILIZAR_TAXA_CARTAO_CUSTO UtilizarTaxaCartaoCusto,
			                                                                ENVIA_PAYHUB EnviaPayhub,
                                                                                    NRO_DIAS_CONDICAO_FINAME NroDiasCondicaoFiname,
			                                                                FINANCIAMENTO_VEICULO FinanciamentoVeiculo,
                                                                                    CONSORCIO_VEICULO ConsorcioVeiculo,
			                                                                COD_PART_IP CodPartIp, 
                                                                                    CONDICAO_PAGAMENTO_AVALIACAO CondicaoPagamentoAvaliacao
                                                                                    from FAT_CONDICAO_PAGAMENTO
                                                                                    where EMPRESA = :empresa and CONDICAO = :condicao";

            return DbContext.Obter<FatCondicaoPagamentoModel>(query, new { empresa, condicao }, transaction);
        }
        /// <summary>
        /// Looks up ORIGEM for the condition that matches company, REVENDA_ORIGEM and code. When
        /// ORIGEM is zero or negative, the caller's OrigemAdiantamentoPayHub is returned instead.
        /// For example, ORIGEM 3 returns 3, while ORIGEM 0 with a fallback of 7 returns 7.
        /// </summary>
        public int RetornoQRBeltaroBuscaOrigemAdiantamento(int Empresa, int Revenda, int CondicaoPayHub, int OrigemAdiantamentoPayHub)
        {
            string query = @$"select ORIGEM
                             from FAT_CONDICAO_PAGAMENTO
                            where EMPRESA = :Empresa
                              and REVENDA_ORIGEM = :Revenda
                              and CONDICAO = :CondicaoPayHub";

            int Origem = DbContext.ExecuteScalar<int>(query, new { Empresa, Revenda, CondicaoPayHub });

            if (Origem > 0)
                return Origem;
            else
                return OrigemAdiantamentoPayHub;
        }

        /// <summary>
        /// Returns TIPO_PAGTO as a single char; the picker above filters on the values 'F' and 'A'
        /// of this column.
        /// </summary>
        public char ObterTipoPagamento(int empresa, int condicao)
        {
            string query = @$"select TIPO_PAGTO
                             from FAT_CONDICAO_PAGAMENTO
                            where EMPRESA = :empresa
                              and CONDICAO = :condicao";
            return DbContext.ExecuteScalar<char>(query, new { empresa, condicao });
        }

        /// <summary>
        /// Returns code/description pairs for one company for a combo box.
        /// </summary>
        public List<ComboFatCondicaoPagamentoModel> RetornaComboFatCondicaoPagamento(int Empresa, string tipoPagamento = null)
        {
            string query = @$" select CONDICAO as CodCondicao,
	                             DES_CONDICAO as DesCondicao
                            from
	                            FAT_CONDICAO_PAGAMENTO
                            where EMPRESA = :Empresa ";

            // A null or empty tipoPagamento adds no type filter; the parameter is still passed
            // below but goes unused in the SQL.
            if (!string.IsNullOrEmpty(tipoPagamento))
                query += " AND TIPO_PAGTO = :tipoPagamento";
            return DbContext.ObterLista<ComboFatCondicaoPagamentoModel>(query, new { Empresa, tipoPagamento });
        }
        /// <summary>
        /// The result is the whole-day gap between the base date and the value PrimeiroDia gives
        /// for the following month, plus diasCondPagICMSST - 1. For example, a gap of 22 days with
        /// diasCondPagICMSST 10 gives 22 + 9 = 31.
        /// </summary>
        public double CalculaDiaCondPagICMST(DateTime dataDocumento, DateTime dataEntrSaida,
                                             int empresa, int condicao, int diasCondPagICMSST)
        {
            DateTime vDataBase;
            // Every branch below assigns vDataBase, so this default is never what gets used.
            vDataBase = default(DateTime);

            string sSQLCondPagto= @$"select DTA_BASE_PAGAMENTO                        
                                       from FAT_CONDICAO_PAGAMENTO                    
                                      where EMPRESA  = :empresa
                                        and CONDICAO = :condicao ";

            // Read as char? so that a null column value stays null and falls through to today's
            // date below.
            char? DtaBasePagamento = DbContext.ExecuteScalar<char?>(sSQLCondPagto, new { empresa, condicao });

            // 'D' takes the document date and 'E' the entry/exit date, but only when that date is
            // later than the cutoff in the code, so an unset DateTime is not used. Every other
            // case, including a null flag, uses today's date.
            if (DtaBasePagamento == 'D' && dataDocumento > new DateTime(1899, 12, 31))
                vDataBase = dataDocumento;
            else if (DtaBasePagamento == 'E' && dataEntrSaida > new DateTime(1899, 12, 31))
                vDataBase = dataEntrSaida;
            else
                vDataBase = DateTime.Now.Date;

            // Both dates are converted to OLE Automation day numbers and passed through Trunca(0)
            // before subtracting, so the result is a count of days.
            double Retorno = vDataBase.AddMonths(1).PrimeiroDia().ToOADate().Trunca(0) +
                              (diasCondPagICMSST - 1) - 
                               vDataBase.ToOADate().Trunca(0);
            return Retorno;
        }


    }


}
