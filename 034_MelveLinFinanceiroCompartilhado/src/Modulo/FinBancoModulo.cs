/*
 * Builds SQL over the FIN_BANCO table and sends it either to the inherited DbContext for typed
 * reads and writes or to SelRegistro selection grids. Most queries filter by EMPRESA and REVENDA.
 * SelecionarBancos takes another instance as a filter and pre-marks the banks returned by
 * ReturnSelecionadosBancos, which reads them through FatRefCondicaoBancoModulo. The closing-date
 * pair shares a user permission check: SelRegistrosFinBancoDataFechamento lists banks whose
 * DTA_ENCERRAMENTO comes before a date, and PutDataFechamento writes a date to the chosen banks.
 */
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Financeiro.Compartilhado;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Modulo;
using MelveLin.Geral;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Model;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace MelveLin.Financeiro.Compartilhado.Modulo
{
    public class FinBancoModulo : BaseModulo
    {
        #region Construtor
        public FinBancoModulo()
        {
        }

        public FinBancoModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
        }
        #endregion

        #region Variaveis
        /// <summary>
        /// Filter values read from pFiltro by SelecionarBancos: Empresa limits the query and,
        /// together with Condicao, picks the pre-selected banks.
        /// </summary>
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Condicao { get; set; }
        /// <summary>
        /// Used only by PutFinanceiraBanco to write the change log; permission checks go through
        /// the separate funcoes instance below.
        /// </summary>
        private readonly FuncoesGerais _funcoesGerais = new FuncoesGerais();
        public string Selecionados = "";
        /// <summary>
        /// Supplies the revenda/banco pairs linked to a condition, which ReturnSelecionadosBancos
        /// turns into the pre-selection string.
        /// </summary>
        private readonly FatRefCondicaoBancoModulo RefCondicaoBancoModulo = new FatRefCondicaoBancoModulo();
        private readonly FuncoesGerais funcoes = new FuncoesGerais();
        #endregion

        #region MetodosPrivados

        /// <summary>
        /// Método responsável por retornar apenas o Sql do Consultar.
        /// </summary>
        private string SqlFinBanco(string sqlConsulta, string sqlOrdenacao = "")
        {
            // Each column is aliased to a PascalCase name so a row can be read into FinBancoModel
            // by name. Callers must provide :Empresa and :Revenda. Extra conditions go in
            // sqlConsulta, starting with " AND ", and an optional ORDER BY goes in sqlOrdenacao.
            // For example, ObterFinBanco passes " AND BANCO = :Banco", so the query ends with "AND
            // REVENDA = :Revenda AND BANCO = :Banco".
            return @$"SELECT
	                    EMPRESA Empresa,
	                    REVENDA Revenda,
	                    BANCO Banco,
	                    NRO_BANCO NroBanco,
	                    AGENCIA Agencia,
	                    CONTA Conta,
	                    DES_BANCO DesBanco,
	                    DES_AGENCIA DesAgencia,
	                    CONVENIO Convenio,
	                    ANO_CHEQUE AnoCheque,
	                    NRO_BORDERO NroBordero,
	                    PRAZO_COMPENSACAO PrazoCompensacao,
	                    NRO_SEQ_REMESSA NroSeqRemessa,
	                    NRO_SEQ_RETORNO NroSeqRetorno,
	                    VAL_CQ_ESPECIAL ValCqEspecial,
	                    NOSSO_NUMERO NossoNumero,
	                    MODELO_CHEQUE ModeloCheque,
	                    TAXA_ADMINISTRADORA TaxaAdministradora,
	                    CARTEIRA Carteira,
	                    DIGITO_BANCO DigitoBanco,
	                    DIGITO_AGENCIA DigitoAgencia,
	                    DIGITO_CONTA DigitoConta,
	                    CODIGO_CEDENTE CodigoCedente,
	                    TIPO_COBRANCA TipoCobranca,
	                    JUROS Juros,
	                    EMISSAO Emissao,
	                    INSTRUCAO Instrucao,
	                    INSTRUCAO1 Instrucao1,
	                    INSTRUCAO2 Instrucao2,
	                    CONSIDERAR_VENDAS ConsiderarVendas,
	                    IDENTIFICACAO_PAGTO IdentificacaoPagto,
	                    CONVENIO_PAGTO ConvenioPagto,
	                    REMESSA_PAGTO RemessaPagto,
	                    RETORNO_PAGTO RetornoPagto,
	                    CLIENTE Cliente,
	                    NRO_DIAS_VENCTO_VENDOR NroDiasVenctoVendor,
	                    ORIGEM Origem,
	                    CONVENIO_VENDOR ConvenioVendor,
	                    BANCO_CREDITO BancoCredito,
	                    NUMERO_DIAS_CARTAO NumeroDiasCartao,
	                    USO_BANCO UsoBanco,
	                    CIP Cip,
	                    LOCAL_PAGAMENTO LocalPagamento,
	                    PRAZO_MAX_PAGTO_VEIC_GARANTIA PrazoMaxPagtoVeicGarantia,
	                    DIAS_VECTO_GARANTIA_APOS_VENDA DiasVectoGarantiaAposVenda,
	                    TAXA_COBRANCA TaxaCobranca,
	                    GARANTIA_BANCARIA GarantiaBancaria,
	                    CONVENIO_LIDER ConvenioLider,
	                    CODIGO_CEDENTE_ALFA CodigoCedenteAlfa,
	                    INDICE Indice,
	                    ADMINISTRADORA Administradora,
	                    ESTABELECIMENTO Estabelecimento,
	                    LAYOUT_PAGFOR LayoutPagfor,
	                    CONTROLE_PARTICIPANTE ControleParticipante,
	                    CONTADOR_PG_GRUPO ContadorPgGrupo,
	                    LOGO_BLOQUETO LogoBloqueto,
	                    CONTADOR_BL_GRUPO ContadorBlGrupo,
	                    IMPRIME_PERC_VALOR_JUROS ImprimePercValorJuros,
	                    CONVENIO_CUSTODIA ConvenioCustodia,
	                    REMESSA_CUSTODIA RemessaCustodia,
	                    BANCO_ATIVO BancoAtivo,
	                    CARTEIRA_VARIACAO CarteiraVariacao,
	                    NUMERO_CONTRATO NumeroContrato,
	                    CARTEIRA_PROPOSTA CarteiraProposta,
	                    INSTRUCAO_PROPOSTA InstrucaoProposta,
	                    CONSIDERAR_BLOQUETO_PROPOSTA ConsiderarBloquetoProposta,
	                    INSTRUCAO_PAGAMENTO InstrucaoPagamento,
	                    INSTRUCAO_PAGAMENTO_PROPOSTA InstrucaoPagamentoProposta,
	                    ESPECIE Especie,
	                    INSTRUCAO_RECEBIMENTO_CHEQUE InstrucaoRecebimentoCheque,
	                    REVENDA_INTEGRACAO RevendaIntegracao,
	                    CONTA_INTEGRACAO ContaIntegracao,
	                    COD_FLASH CodFlash,
	                    DTA_ENCERRAMENTO DtaEncerramento,
	                    VENCIMENTO_FIXO VencimentoFixo,
	                    REGISTRO7 Registro7,
	                    REGISTRO8 Registro8,
	                    LAYOUT Layout,
	                    DESTINO_BLOQUETO DestinoBloqueto,
	                    USAR_VALMULTA_DESCONTO UsarValmultaDesconto,
	                    IDENT_EMPRESA IdentEmpresa,
	                    BANDEIRA_CARTAO BandeiraCartao,
	                    NRO_DEVOLUCOES NroDevolucoes,
	                    BANCO_SERASA BancoSerasa,
	                    INFORMACAO_REMESSA_PAGFOR InformacaoRemessaPagfor,
	                    NRO_DIAS_VENCTO_CNAB100 NroDiasVenctoCnab100,
	                    ORIGEM_CNAB100 OrigemCnab100,
	                    GRUPO_CNAB100 GrupoCnab100,
	                    TRANSACAO_CNAB100 TransacaoCnab100,
	                    LOCALIZACAO_CNAB100 LocalizacaoCnab100,
	                    MODALIDADE_CARTEIRA ModalidadeCarteira,
	                    CALCULA_ATRASO CalculaAtraso,
	                    TIPO_ENTREGA TipoEntrega,
	                    MULTA_ATRASO_BLOQUETO MultaAtrasoBloqueto,
	                    TIPO_CARTEIRA TipoCarteira,
	                    MULTA_REMESSA MultaRemessa,
	                    JUROS_REMESSA JurosRemessa,
	                    VAL_MINIMO_J52 ValMinimoJ52,
	                    TAXA_ADMINISTRADORA_TR TaxaAdministradoraTr,
	                    OCORRENCIA_DEVOL_CARTEIRA OcorrenciaDevolCarteira,
	                    USA_HUBBANCARIO_CP UsaHubbancarioCp,
	                    USA_HUBBANCARIO_CR UsaHubbancarioCr,
	                    CONCILIADORA_PRODUTO ConciliadoraProduto,
	                    CONCILIADORA_OPERADORA ConciliadoraOperadora,
	                    CONCILIADORA_MODALIDADE ConciliadoraModalidade,
	                    ORIGEM_PAGAMENTO OrigemPagamento,
	                    ITAU_CLIENT_ID ItauClientId,
	                    ITAU_CLIENT_SECRET ItauClientSecret,
	                    ITAU_CHAVE ItauChave,
	                    USA_ITAU_ONLINE UsaItauOnline,
	                    ITAU_SCOPE ItauScope,
	                    AREDONDAR_NA_PRIMEIRA_PARCELA AredondarNaPrimeiraParcela,
	                    NOSSONUMERO_17DIG_BB Nossonumero17digBb,
	                    CONTADOR_BL_GRUPO_EMPRESA ContadorBlGrupoEmpresa,
	                    TIPO_ARREDONDAMENTO TipoArredondamento,
	                    EQUALS_ADQUIRENTE EqualsAdquirente,
	                    EQUALS_BANDEIRA_CARTAO EqualsBandeiraCartao,
	                    LINKBOLETO_NOMEBANCO LinkboletoNomebanco,
	                    LINKBOLETO_URLBANCO LinkboletoUrlbanco,
	                    LINKBOLETO_INSTRUCAO LinkboletoInstrucao,
	                    BANCO_BLOQUEADO_CR BancoBloqueadoCr,
	                    BANCO_BLOQUEADO_CP BancoBloqueadoCp,
	                    BANCO_BLOQUEADO_CT BancoBloqueadoCt,
	                    BANCO_BLOQUEADO_CH BancoBloqueadoCh,
	                    BANCO_BLOQUEADO_AD BancoBloqueadoAd,
	                    COD_FINANCEIRA CodFinanceira
                    FROM
	                    FIN_BANCO
                    WHERE
	                    EMPRESA = :Empresa
	                    AND REVENDA = :Revenda{sqlConsulta}{sqlOrdenacao}";
        }
        #endregion
        #region Selecionar
        /// <summary>
        /// Returns a multi-choice bank grid, already executed, whose rows are pre-marked from the
        /// condition given in pFiltro.Condicao.
        /// </summary>
        public SelRegistro SelecionarBancos(FinBancoModulo pFiltro)
        {
            // Filters only by company, so the banks of every revenda in that company are listed;
            // this is why the key pairs revenda and banco.
            string vSql = $@"select REVENDA Revenda, 
                                           BANCO Banco, 
                                           NRO_BANCO NroBanco,
                                           AGENCIA Agencia, 
                                           DES_BANCO DesBanco, 
                                          DES_AGENCIA DesAgencia
                                      from FIN_BANCO
                                     where EMPRESA = {pFiltro.Empresa}";


            // The string comes back as "revenda;banco" pairs joined by commas, matching
            // fSeparadorCampo ";" and fSeparadorRegistro "," below. It is null when the condition
            // has no banks.
            string selecao = ReturnSelecionadosBancos(pFiltro.Empresa, pFiltro.Condicao);
            SelRegistro selBancos = new SelRegistro
            {
                fMultiplaEscolha = true,
                fCommandText = vSql,
                fCampoChave = "Cód Revenda;Cód Banco",
                Colunas = new string[] { "Cód Revenda", "Cód Banco", "Banco", "Agência", "Nome do Banco", "Nome da Agência" },
                fSeparadorCampo = ";",
                fSeparadorRegistro = ",",
                fSelecionados = selecao,
            };
            // Runs the query before the grid is handed back, so the caller receives it already
            // loaded.
            selBancos.execute();

            return selBancos;
        }

        /// <summary>
        /// Reads the financing client linked to one bank. Because of the INNER JOIN, a bank whose
        /// COD_FINANCEIRA is empty or has no matching FAT_CLIENTE row yields no row.
        /// </summary>
        public FatFinanceiraClienteModel GetFinanceiraBanco(int banco, int empresa, int revenda)
        {
            string sql = @"SELECT FB.COD_FINANCEIRA as CodigoFinanceira, FCL.NOME as Nome
                            FROM FIN_BANCO FB
                            INNER JOIN FAT_CLIENTE FCL ON FB.COD_FINANCEIRA = FCL.CLIENTE
                            WHERE FB.BANCO = :CodBanco
                            AND FB.EMPRESA = :Empresa
                            AND FB.REVENDA = :Revenda";

            return DbContext.Obter<FatFinanceiraClienteModel>(sql, new { CodBanco = banco, Empresa = empresa, Revenda = revenda });
        }

        public void PutFinanceiraBanco(PutFinanceiraBancoModel model)
        {
            // Without a bank code the method returns without changing or logging anything.
            if (model.Banco.HasValue)
            {
                // The current values are read before the UPDATE so the log can record both the old
                // and the new values.
                var valoresAntigo = GetFinanceiraBanco(model.Banco.Value, model.Empresa, model.Revenda);
                var sql = @"UPDATE FIN_BANCO
                                SET COD_FINANCEIRA = :CodigoFinanceira
                                WHERE BANCO  = :Banco
                                AND EMPRESA = :Empresa
                                AND REVENDA = :Revenda";

                // The model's CodigoFinanceira, Banco, Empresa and Revenda properties fill the
                // matching placeholders.
                DbContext.Execute(sql, model);
                // Records the change to FIN_BANCO under the bank code, passing the old values read
                // above and the model as the new values.
                _funcoesGerais.GravaLogAlteracao(1, 1, "A", "FIN_BANCO", model.Banco.ToString(), valoresAntigo, model);
            }
        }

        #endregion

        #region ReturnSelecionados
        ///<summary>
        /// Retorna os bancos selecionados em um select de todos os bancos
        ///</summary>
        public string ReturnSelecionadosBancos(int empresa, int condicao)
        {
            // Starting at null rather than "" means an empty list returns null and the Remove
            // below is skipped.
            string selecionados = null;
            var dados = RefCondicaoBancoModulo.ObterListaBancosByCondicao(empresa , condicao);
            foreach (var item in dados)
            {
                // Each pair is prefixed with a comma. Items (1,10) and (2,20) build ",1;10,2;20".
                selecionados = selecionados + "," + item.Revenda.ToString() + ";" + item.Banco.ToString();
            }
            if (selecionados != null)
            {
                // Drops the leading comma, turning ",1;10,2;20" into "1;10,2;20".
                selecionados = selecionados.Remove(0, 1);
            }

            return selecionados;
        }
        #endregion

        #region Fechamento Contabil

        /// <summary>
        /// Builds a multi-choice grid of banks not closed up to the given date and returns it
        /// without calling execute. The user must hold permission 488, or
        /// BeltaroParametrosRequestInvalidos is thrown.
        /// </summary>
        public SelRegistro SelRegistrosFinBancoDataFechamento(int empresa, int revenda, int usuario, DateTime data)
        {
            if (!funcoes.PermissaoFuncao(usuario, 488))
                throw new BeltaroParametrosRequestInvalidos("Usuário não tem permissão para editar Bancos (488).");

            SelRegistro xSel = new SelRegistro();
            // The key is the numeric BANCO column (fChaveTipoString false). Selected keys are
            // separated by "." within a record and by "," between records.
            xSel.fChaveTipoString = false;
            xSel.fCampoChave = "Banco";
            xSel.fSeparadorCampo = ".";
            xSel.fSeparadorRegistro = ",";
            xSel.Colunas = new string[] { "Banco", "Nr. Banco", "Agência", "Nome", "Ult. Fechamento" };
            // Lists banks whose last closing is before the given date, plus banks never closed.
            // The date is embedded as dd/MM/yyyy text, so the database must read that text as a
            // date. For example, 31/01/2024 lists a bank closed on 15/01/2024 but not one closed
            // on 31/01/2024.
            xSel.fCommandText = $@"SELECT BANCO, NRO_BANCO, AGENCIA, DES_AGENCIA, DTA_ENCERRAMENTO
                                          FROM FIN_BANCO
                                         WHERE EMPRESA = {empresa}
                                           AND REVENDA = {revenda}
                                           AND (DTA_ENCERRAMENTO < '{data.ToString("dd/MM/yyyy")}' OR
                                               DTA_ENCERRAMENTO IS NULL)
                                         ORDER BY BANCO";
            xSel.fIndice = 0;
            xSel.fMultiplaEscolha = true;
            xSel.fSelecionados = "";

            return xSel;
        }
        #endregion Fechamento Contabil
        #region SelecaoRecibo
        /// <summary>
        /// Returns a single-choice grid of bank code and description, already executed. The indice
        /// argument only chooses the query; the grid's own fIndice stays 0.
        /// </summary>
        public SelRegistro SelRegistrosFinBanco(int empresa, int revenda, int indice = 0)
        {
            SelRegistro xSel = new SelRegistro
            {
                fChaveTipoString = false,
                fSeparadorCampo = ".",
                fSeparadorRegistro = ",",
                fIndice = 0,
                fMultiplaEscolha = false,
                fSelecionados = "",
                Colunas = new string[] { "Banco", "Nome" },
                fCampoChave = "Banco",
                fCampoDescricao = "Nome",
            };
            // 0 lists every bank of the company and revenda, and 1 lists only those with
            // BANCO_ATIVO = 'S'. Any other value leaves fCommandText unset before execute.
            switch (indice)
            {
                case 0:
                    xSel.fCommandText = $@"SELECT BANCO, 
                                                         DES_BANCO
                                                    FROM FIN_BANCO
                                                   WHERE EMPRESA = {empresa}
                                                     AND REVENDA = {revenda}
                                                ORDER BY BANCO";
                    break;
                case 1:
                    xSel.fCommandText = $@"SELECT BANCO, 
                                                         DES_BANCO
                                                    FROM FIN_BANCO
                                                   WHERE EMPRESA = {empresa}
                                                     AND REVENDA = {revenda}
                                                     AND BANCO_ATIVO = 'S'
                                                ORDER BY BANCO";
                    break;
            }

            xSel.execute();

            return xSel;

        }
        #endregion SelecaoRecibo
        #region Fechamento Contabil
        /// <summary>
        /// Writes model.Data as the closing date of each bank listed in model.SelBancos, after the
        /// same permission 488 check used by the listing above.
        /// </summary>
        public void PutDataFechamento(FinBancoDataFechamento model)
        {
            if (!funcoes.PermissaoFuncao(model.Usuario, 488))
                throw new BeltaroParametrosRequestInvalidos("Usuário não tem permissão para editar Bancos (488).");

            // Keeps only the comma-separated entries that parse as integers, after trimming. " 3,
            // x,5" becomes "3,5", and a null SelBancos becomes an empty list.
            string bancos = string.Join(",", (model.SelBancos ?? string.Empty)
                .Split(',')
                .Select(b => b.Trim())
                .Where(b => int.TryParse(b, out _)));

            string sql = $@"update FIN_BANCO
                                   set DTA_ENCERRAMENTO = '{model.Data.ToString("dd/MM/yyyy")}'
                                 where EMPRESA = {model.Empresa}
                                   and REVENDA = {model.Revenda}
                                   and BANCO in ({bancos})";

            // The update runs through the Conexao instance rather than the inherited DbContext.
            var conexao = Conexao.GetInstance();
            conexao.Execute(sql, model);
        }
        #endregion Fechamento Contabil
        #region Pagamento GrdPagamentoRapido_Destino SelecaoBancos
        /// <summary>
        /// Multi-choice grid of banks ordered by BANCO, already executed. The caller's selecionada
        /// string pre-marks rows using ";" between fields and "," between records.
        /// </summary>
        public SelRegistro SelecionarBancosOrigensPag(int empresa, int revenda, string selecionada = "")
        {
            string sql = $@"SELECT FB.BANCO as Banco, 
                                        FB.DES_BANCO as DesBanco 
                                        FROM FIN_BANCO FB
	                                WHERE FB.EMPRESA = {empresa} AND FB.REVENDA ={revenda} ORDER BY FB.BANCO";
            SelRegistro selecao = new SelRegistro
            {
                fMultiplaEscolha = true,
                fCommandText = sql,
                fCampoChave = "Banco",
                fCampoDescricao = "Nome do Banco",
                Colunas = new string[] { "Banco", "Nome do Banco" },
                fSeparadorCampo = ";",
                fSeparadorRegistro = ",",
                fSelecionados = selecionada,
            };

            selecao.execute();
            return selecao;
        }
        #endregion
        #region Pagamento FormBancos
        /// <summary>
        /// Single-choice grid like SelecionarBancosOrigensPag, but it adds NRO_BANCO and orders by
        /// that number instead of the internal bank code.
        /// </summary>
        public SelRegistro SelecionarBancosPorNro(int empresa, int revenda, string selecionada = "")
        {
            string sql = $@"SELECT FB.BANCO as Banco, 
                                        FB.NRO_BANCO as NroBanco,
                                        FB.DES_BANCO as DesBanco
                                        FROM FIN_BANCO FB
	                                WHERE FB.EMPRESA = {empresa} AND FB.REVENDA = {revenda} ORDER BY FB.NRO_BANCO";
            SelRegistro selecao = new SelRegistro
            {
                fMultiplaEscolha = false,
                fCommandText = sql,
                fCampoChave = "Banco",
                fCampoDescricao = "Nome do Banco",
                Colunas = new string[] { "Banco", "Nro. Banco", "Nome do Banco" },
                fSeparadorCampo = ";",
                fSeparadorRegistro = ",",
                fSelecionados = selecionada
            };

            selecao.execute();
            return selecao;
        }
        #endregion FormBancos
        #region SelecionarBancosPaginado
        /// <summary>
        /// Hands a base query, filtered only by :Empresa, to SQLPaginacao. SQLPaginacao applies the
        /// request's paging and filters and receives "FB.BANCO" as the column argument.
        /// </summary>
        public SQLPaginacaoResultado<BancoPaginadoResultado> BancoPaginado(SQLPaginacaoRequest<BancoPaginadoFiltro, BancoPaginadoDadosAdicionais> request)
        {
            StringBuilder sqlBase = new("SELECT FB.BANCO as Banco, FB.NRO_BANCO as NroBanco, FB.DES_BANCO as DesBanco\n" +
                "                                         FROM FIN_BANCO FB\n" +
                "                                        WHERE EMPRESA = :Empresa");
            
            return new SQLPaginacao().SQLPaginationExecute<BancoPaginadoFiltro, BancoPaginadoDadosAdicionais, BancoPaginadoResultado>(request, sqlBase.ToString() , true, "FB.BANCO");
        }
        #endregion
        /// <summary>
        /// Reads one bank. The identifier model supplies :Empresa, :Revenda and :Banco, and the
        /// read can join the caller's transaction.
        /// </summary>
        public FinBancoModel ObterFinBanco(FinBancoIdentificadorModel finBancoIdentificador, IDbTransaction Transacao = null)
        {
            string sql = SqlFinBanco(" AND BANCO = :Banco");
            return DbContext.Obter<FinBancoModel>(sql, finBancoIdentificador, Transacao);
        }
        public List<FinBancoModel> ObterListaFinBancos(FiltroFinBancoModel filtro)
        {
            // An Ativo of 'T' adds no filter, so every bank is returned. Any other value is
            // compared with BANCO_ATIVO; for example, 'S' returns only the banks flagged 'S'.
            string adicionalFiltro = filtro.Ativo == 'T' ? "" : " AND BANCO_ATIVO = :Ativo";
            return DbContext.ObterLista<FinBancoModel>(SqlFinBanco(adicionalFiltro), filtro);
        }
    }
}
