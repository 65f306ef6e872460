/*
 * Reads, creates, updates and deletes bank account rows in FIN_BANCO, each keyed by Empresa,
 * Revenda and Banco, and serves lookup queries for selection screens. The public write methods all
 * follow the same sequence. First they run checks that add messages to the shared _validacoes
 * list. Then VerificaValidacoes throws all collected messages at once. Then they run the SQL
 * inside either the caller's transaction or one they open themselves. Successful writes record an
 * audit entry through FuncoesGerais, and inserts and updates also ensure GER_NUMERADOR counter
 * rows exist inside the same transaction. Deletion is refused while any of a fixed set of other
 * tables still references the bank.
 */
using MelveLin.DTO.Models.Financeiro;
#nullable enable
using MelveLin.Financeiro.Responses;
using MelveLin.IntegracaoContabil.Modulo;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Model;
using System.Data;
using System.Globalization;
using System.Linq;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Infra;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using System.ComponentModel.DataAnnotations;
using MelveLin.DTO.Models.Financeiro.ImportacaoPagamento;

namespace MelveLin.Financeiro.Modulos;

public class FinBancoModulo : BaseModulo
{
    /// <summary>
    /// User-facing validation messages; the checks only add these to _validacoes, and
    /// VerificaValidacoes joins and throws them, so several can come out in one exception.
    /// </summary>
    private const string NENHUM_PARAMETRO_INFORMADO = "Nenhum parâmetro informado.";
    private const string EMPRESA_NAO_INFORMADA = "Empresa não informada.";
    private const string REVENDA_NAO_INFORMADA = "Revenda não informada.";
    private const string BANCO_NAO_INFORMADO = "Banco não informado.";
    private const string BANCO_JA_INFORMADO = "Banco já existente.";
    private const string BANCO_DIVERGENTE = "Não é possível modificar outro banco.";
    /// <summary>
    /// Composite format string: {0} is filled by VerificaSeBancoEstaEmUso with the comma-separated
    /// list of referencing table labels.
    /// </summary>
    private const string BANCO_EM_USO = "O banco selecionado não pode ser excluído, pois já está sendo utilizado por: {0}.";
    private const string NRO_BANCO_NAO_INFORMADO = "Nro. Banco não informado.";
    private const string AGENCIA_NAO_INFORMADO = "Nro. Agência não informado.";
    private const string CONTA_NAO_INFORMADO = "Nro. da Conta não informado.";
    private const string DESCRICAO_BANCO_NAO_INFORMADA = "Nome do Banco não informado.";
    private const string DESCRICAO_AGENCIA_NAO_INFORMADA = "Nome da Agência não informada.";
    private const string MODELO_CHEQUE_NAO_INFORMADO = "Modelo do cheque não informado.";
    private const string BLOQUETO_PROPOSTA_NAO_INFORMADO = "Utilizado em Bloqueto de Proposta não informado.";
    private const string TIPO_CARTEIRA_NAO_INFORMADA = "Tipo de carteira não informada.";

    /// <summary>
    /// Validation messages are collected here by every check and thrown together by
    /// VerificaValidacoes. The list is an instance field, and it is emptied when its messages are
    /// thrown, so a later call on the same module object starts with no messages.
    /// </summary>
    private readonly List<string> _validacoes = [];
    /// <summary>
    /// Writes the audit log entries after a successful insert ("I"), update ("A") or delete ("E")
    /// of a FIN_BANCO row.
    /// </summary>
    private readonly FuncoesGerais _funcoesGerais = new();

    public FinBancoModulo() : this(null!)
    {
    }

    /// <summary>
    /// Hands the context to BaseModulo; every query and transaction call in this class goes through
    /// the inherited DbContext.
    /// </summary>
    public FinBancoModulo(IMelveLinDbContext dbContext) : base(dbContext)
    {
    }
    
    /// <summary>
    /// Valida se algum erro foi adiocinado a lista de validações
    /// </summary>
    private void VerificaValidacoes()
    {
        // With no messages collected this returns silently, so a caller can invoke it
        // unconditionally after its checks.
        if (_validacoes.Any())
        {
            // Messages are joined with the platform newline in the order they were added; for
            // example, Empresa 0 and Revenda 0 produce "Empresa não informada." and "Revenda não
            // informada." on two lines.
            var mensagem = string.Join(Environment.NewLine, _validacoes);
            _validacoes.Clear();
            // The single exception carries every collected message, so the caller sees all failed
            // checks together rather than only the first.
            throw new BeltaroParametrosRequestInvalidos(mensagem);
        }
    }
    
    #region Obter

    /// <summary>
    /// Obtém registros da finanbanco no banco de dados retornando como uma lista de DTO
    /// </summary>
    /// <returns>Lista únicamente com os valores de Empresa, Revenda, Banco e Des. Banco</returns>
    public IList<FinBancoSelecaoResponse> ObterListaSelecao(int empresa, int revenda, IDbTransaction? transaction = null)
    {
        // Zero and negative values are both rejected. Both checks run before VerificaValidacoes,
        // so passing 0 and 0 reports both messages in one exception.
        if (empresa <= 0)
            _validacoes.Add(EMPRESA_NAO_INFORMADA);
        
        if (revenda <= 0)
            _validacoes.Add(REVENDA_NAO_INFORMADA);
        
        // Throws before any SQL runs, so invalid keys never reach the database.
        VerificaValidacoes();
        
        // Returns only the identifying and descriptive columns, ordered by the BANCO code.
        // Empty-string check digits are turned into NULL in SQL, so callers see null rather than
        // "" for DigitoBanco and DigitoAgencia.
        const string sql = """
                            SELECT EMPRESA Empresa,
                            				REVENDA Revenda,
                            				BANCO Banco,
                            				NRO_BANCO NroBanco,
                            				AGENCIA Agencia,
                            				CONTA Conta,
                            				DES_BANCO DesBanco,
                            				DES_AGENCIA DesAgencia,
                            				CASE WHEN DIGITO_BANCO = '' THEN NULL ELSE DIGITO_BANCO END DigitoBanco,
                            				CASE WHEN DIGITO_AGENCIA = '' THEN NULL ELSE DIGITO_AGENCIA END DigitoAgencia,
                            				CARTEIRA Carteira
                            			FROM FIN_BANCO
                            			WHERE EMPRESA = :empresa AND REVENDA = :revenda
                            			ORDER BY BANCO
                            """;
        // The anonymous object's property names bind the :empresa and :revenda placeholders by
        // name.
        return DbContext.ObterLista<FinBancoSelecaoResponse>(sql, new
        {
            empresa = empresa,
            revenda = revenda,
        }, transaction);
    }

    /// <summary>
    /// Obtém registros da finanbanco no banco de dados retornando como uma lista de DTO
    /// </summary>
    /// <returns>Lista de registros da FIN_BANCO</returns>
    public List<FinBancoModel> ObterListaFinBanco(int empresa, int revenda, IDbTransaction? transaction = null)
    {
        // Same key checks as ObterListaSelecao: zero or negative Empresa or Revenda is rejected,
        // and both messages are thrown together before the query.
        if (empresa <= 0)
            _validacoes.Add(EMPRESA_NAO_INFORMADA);
        
        if (revenda <= 0)
            _validacoes.Add(REVENDA_NAO_INFORMADA);
        
        VerificaValidacoes();
        
        // Full column set for every bank of the Empresa and Revenda. There is no ORDER BY here, so
        // row order is whatever the database returns. TIPO_BANCO and COD_FINANCEIRA are read only
        // by ObterRegistroFinBanco, not by this list query.
        const string sql = """
                            SELECT 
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
                            		CASE WHEN DIGITO_BANCO = '' THEN NULL ELSE DIGITO_BANCO END DigitoBanco,
                            		CASE WHEN DIGITO_AGENCIA = '' THEN NULL ELSE DIGITO_AGENCIA END DigitoAgencia,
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
                            		DIAS_LIMITE_PAGAMENTO DiasLimitePagamento
                            	FROM FIN_BANCO
                            	WHERE EMPRESA = :empresa AND REVENDA = :revenda 
                            """;

        // Each row is mapped onto FinBancoModel through the column aliases, which match the
        // model's property names.
        return DbContext.ObterLista<FinBancoModel>(sql, new
        {
            empresa = empresa,
            revenda = revenda
        }, transaction);
    }
    
    /// <summary>
    /// Obtém registro da FIN_BANCO de acordo com os parâmetros informados
    /// </summary>
    /// <param name="identificadorRegistro"></param>
    /// <param name="transaction"></param>
    /// <returns>Registro de FIN_BANCO</returns>
    public FinBancoModel? ObterRegistroFinBanco(FinBancoBaseModel identificadorRegistro, IDbTransaction? transaction = null)
    {
        // A null identifier adds only the "no parameter" message; the field checks are skipped
        // because there is nothing to read.
        if (identificadorRegistro == null)
            _validacoes.Add(NENHUM_PARAMETRO_INFORMADO);
        else
        {
            if (identificadorRegistro.Empresa <= 0)
                _validacoes.Add(EMPRESA_NAO_INFORMADA);
            
            if (identificadorRegistro.Revenda <= 0)
                _validacoes.Add(REVENDA_NAO_INFORMADA);
            
            // Only a negative Banco is rejected, so Banco 0 passes this check and is looked up
            // like any other code.
            if (identificadorRegistro.Banco < 0)
                _validacoes.Add(BANCO_NAO_INFORMADO);
        }
        // Throws here when any key check failed, so the query below always receives a non-null
        // identifier.
        VerificaValidacoes();
        
        // Same columns as ObterListaFinBanco plus TIPO_BANCO and COD_FINANCEIRA. The LEFT JOIN
        // adds the FAT_CLIENTE name for COD_FINANCEIRA and yields a null Nome when no client
        // matches, without dropping the bank row.
        const string sql = """
                            SELECT 
                            		FB.EMPRESA Empresa,
                            		FB.REVENDA Revenda,
                            		FB.BANCO Banco,
                            		FB.NRO_BANCO NroBanco,
                            		FB.AGENCIA Agencia,
                            		FB.CONTA Conta,
                            		FB.DES_BANCO DesBanco,
                            		FB.DES_AGENCIA DesAgencia,
                            		FB.CONVENIO Convenio,
                            		FB.ANO_CHEQUE AnoCheque,
                            		FB.NRO_BORDERO NroBordero,
                            		FB.PRAZO_COMPENSACAO PrazoCompensacao,
                            		FB.NRO_SEQ_REMESSA NroSeqRemessa,
                            		FB.NRO_SEQ_RETORNO NroSeqRetorno,
                            		FB.VAL_CQ_ESPECIAL ValCqEspecial,
                            		FB.NOSSO_NUMERO NossoNumero,
                            		FB.MODELO_CHEQUE ModeloCheque,
                            		FB.TAXA_ADMINISTRADORA TaxaAdministradora,
                            		FB.CARTEIRA Carteira,
                            		CASE WHEN FB.DIGITO_BANCO = '' THEN NULL ELSE FB.DIGITO_BANCO END DigitoBanco,
                            		CASE WHEN FB.DIGITO_AGENCIA = '' THEN NULL ELSE FB.DIGITO_AGENCIA END DigitoAgencia,
                            		FB.DIGITO_CONTA DigitoConta,
                            		FB.CODIGO_CEDENTE CodigoCedente,
                            		FB.TIPO_COBRANCA TipoCobranca,
                            		FB.JUROS Juros,
                            		FB.EMISSAO Emissao,
                            		FB.INSTRUCAO Instrucao,
                            		FB.INSTRUCAO1 Instrucao1,
                            		FB.INSTRUCAO2 Instrucao2,
                            		FB.CONSIDERAR_VENDAS ConsiderarVendas,
                            		FB.IDENTIFICACAO_PAGTO IdentificacaoPagto,
                            		FB.CONVENIO_PAGTO ConvenioPagto,
                            		FB.REMESSA_PAGTO RemessaPagto,
                            		FB.RETORNO_PAGTO RetornoPagto,
                            		FB.CLIENTE Cliente,
                            		FB.NRO_DIAS_VENCTO_VENDOR NroDiasVenctoVendor,
                            		FB.ORIGEM Origem,
                            		FB.CONVENIO_VENDOR ConvenioVendor,
                            		FB.BANCO_CREDITO BancoCredito,
                            		FB.NUMERO_DIAS_CARTAO NumeroDiasCartao,
                            		FB.USO_BANCO UsoBanco,
                            		FB.CIP Cip,
                            		FB.LOCAL_PAGAMENTO LocalPagamento,
                            		FB.PRAZO_MAX_PAGTO_VEIC_GARANTIA PrazoMaxPagtoVeicGarantia,
                            		FB.DIAS_VECTO_GARANTIA_APOS_VENDA DiasVectoGarantiaAposVenda,
                            		FB.TAXA_COBRANCA TaxaCobranca,
                            		FB.GARANTIA_BANCARIA GarantiaBancaria,
                            		FB.CONVENIO_LIDER ConvenioLider,
                            		FB.CODIGO_CEDENTE_ALFA CodigoCedenteAlfa,
                            		FB.INDICE Indice,
                            		FB.ADMINISTRADORA Administradora,
                            		FB.ESTABELECIMENTO Estabelecimento,
                            		FB.LAYOUT_PAGFOR LayoutPagfor,
                            		FB.CONTROLE_PARTICIPANTE ControleParticipante,
                            		FB.CONTADOR_PG_GRUPO ContadorPgGrupo,
                            		FB.LOGO_BLOQUETO LogoBloqueto,
                            		FB.CONTADOR_BL_GRUPO ContadorBlGrupo,
                            		FB.IMPRIME_PERC_VALOR_JUROS ImprimePercValorJuros,
                            		FB.CONVENIO_CUSTODIA ConvenioCustodia,
                            		FB.REMESSA_CUSTODIA RemessaCustodia,
                            		FB.BANCO_ATIVO BancoAtivo,
                            		FB.CARTEIRA_VARIACAO CarteiraVariacao,
                            		FB.NUMERO_CONTRATO NumeroContrato,
                            		FB.CARTEIRA_PROPOSTA CarteiraProposta,
                            		FB.INSTRUCAO_PROPOSTA InstrucaoProposta,
                            		FB.CONSIDERAR_BLOQUETO_PROPOSTA ConsiderarBloquetoProposta,
                            		FB.INSTRUCAO_PAGAMENTO InstrucaoPagamento,
                            		FB.INSTRUCAO_PAGAMENTO_PROPOSTA InstrucaoPagamentoProposta,
                            		FB.ESPECIE Especie,
                            		FB.INSTRUCAO_RECEBIMENTO_CHEQUE InstrucaoRecebimentoCheque,
                            		FB.REVENDA_INTEGRACAO RevendaIntegracao,
                            		FB.CONTA_INTEGRACAO ContaIntegracao,
                            		FB.COD_FLASH CodFlash,
                            		FB.DTA_ENCERRAMENTO DtaEncerramento,
                            		FB.VENCIMENTO_FIXO VencimentoFixo,
                            		FB.REGISTRO7 Registro7,
                            		FB.REGISTRO8 Registro8,
                            		FB.LAYOUT Layout,
                            		FB.DESTINO_BLOQUETO DestinoBloqueto,
                            		FB.USAR_VALMULTA_DESCONTO UsarValmultaDesconto,
                            		FB.IDENT_EMPRESA IdentEmpresa,
                            		FB.BANDEIRA_CARTAO BandeiraCartao,
                            		FB.NRO_DEVOLUCOES NroDevolucoes,
                            		FB.BANCO_SERASA BancoSerasa,
                            		FB.INFORMACAO_REMESSA_PAGFOR InformacaoRemessaPagfor,
                            		FB.NRO_DIAS_VENCTO_CNAB100 NroDiasVenctoCnab100,
                            		FB.ORIGEM_CNAB100 OrigemCnab100,
                            		FB.GRUPO_CNAB100 GrupoCnab100,
                            		FB.TRANSACAO_CNAB100 TransacaoCnab100,
                            		FB.LOCALIZACAO_CNAB100 LocalizacaoCnab100,
                            		FB.MODALIDADE_CARTEIRA ModalidadeCarteira,
                            		FB.CALCULA_ATRASO CalculaAtraso,
                            		FB.TIPO_ENTREGA TipoEntrega,
                            		FB.MULTA_ATRASO_BLOQUETO MultaAtrasoBloqueto,
                            		FB.TIPO_CARTEIRA TipoCarteira,
                            		FB.MULTA_REMESSA MultaRemessa,
                            		FB.JUROS_REMESSA JurosRemessa,
                            		FB.VAL_MINIMO_J52 ValMinimoJ52,
                            		FB.TAXA_ADMINISTRADORA_TR TaxaAdministradoraTr,
                            		FB.OCORRENCIA_DEVOL_CARTEIRA OcorrenciaDevolCarteira,
                            		FB.USA_HUBBANCARIO_CP UsaHubbancarioCp,
                            		FB.USA_HUBBANCARIO_CR UsaHubbancarioCr,
                            		FB.CONCILIADORA_PRODUTO ConciliadoraProduto,
                            		FB.CONCILIADORA_OPERADORA ConciliadoraOperadora,
                            		FB.CONCILIADORA_MODALIDADE ConciliadoraModalidade,
                            		FB.ORIGEM_PAGAMENTO OrigemPagamento,
                            		FB.ITAU_CLIENT_ID ItauClientId,
                            		FB.ITAU_CLIENT_SECRET ItauClientSecret,
                            		FB.ITAU_CHAVE ItauChave,
                            		FB.USA_ITAU_ONLINE UsaItauOnline,
                            		FB.ITAU_SCOPE ItauScope,
                            		FB.AREDONDAR_NA_PRIMEIRA_PARCELA AredondarNaPrimeiraParcela,
                            		FB.NOSSONUMERO_17DIG_BB Nossonumero17digBb,
                            		FB.CONTADOR_BL_GRUPO_EMPRESA ContadorBlGrupoEmpresa,
                            		FB.TIPO_ARREDONDAMENTO TipoArredondamento,
                            		FB.EQUALS_ADQUIRENTE EqualsAdquirente,
                            		FB.EQUALS_BANDEIRA_CARTAO EqualsBandeiraCartao,
                            		FB.LINKBOLETO_NOMEBANCO LinkboletoNomebanco,
                            		FB.LINKBOLETO_URLBANCO LinkboletoUrlbanco,
                            		FB.LINKBOLETO_INSTRUCAO LinkboletoInstrucao,
                            		FB.BANCO_BLOQUEADO_CR BancoBloqueadoCr,
                            		FB.BANCO_BLOQUEADO_CP BancoBloqueadoCp,
                            		FB.BANCO_BLOQUEADO_CT BancoBloqueadoCt,
                            		FB.BANCO_BLOQUEADO_CH BancoBloqueadoCh,
                            		FB.BANCO_BLOQUEADO_AD BancoBloqueadoAd,
                            		FB.TIPO_BANCO TipoBanco,
                            		FB.COD_FINANCEIRA CodigoFinanceira,
                            		FB.DIAS_LIMITE_PAGAMENTO DiasLimitePagamento,
                            		FCL.NOME Nome 
                            		FROM FIN_BANCO FB 
                            		LEFT JOIN FAT_CLIENTE FCL ON FB.COD_FINANCEIRA = FCL.CLIENTE
                            		WHERE 
                            			EMPRESA = :Empresa
                            		AND REVENDA = :Revenda
                            		AND BANCO = :Banco
                            """;

        // The identifier object itself is the parameter source: its Empresa, Revenda and Banco
        // properties fill :Empresa, :Revenda and :Banco.
        var ident = DbContext.Obter<FinBancoModel>(sql, identificadorRegistro, transaction) ;
        
        // The CNPJ is filled only when a row was found and its Cliente is set. The property
        // pattern also handles a null result, in which case this step is skipped.
        if(ident is { Cliente: not null })
        {
            // Looks up FAT_PESSOA_JURIDICA by the bank row's CLIENTE column, which is a different
            // column from the COD_FINANCEIRA used in the join above.
            const string sqlCGC = """
                                  
                                          SELECT FPJ.CGC FROM FAT_PESSOA_JURIDICA FPJ WHERE FPJ.CLIENTE = :Cliente
                                  """;
            
            ident.CNPJ = DbContext.ExecuteScalar<string>(sqlCGC, new
            {
                Cliente = ident.Cliente
            }, transaction);
        }

        // Despite the null-forgiving operator, the result can be null when no row matches.
        // AlteraRegistroFinBanco relies on that to skip its UPDATE.
        return ident!;
    }
    #endregion

    #region Criar
    
    /// <summary>
    /// Inclui um registro na FIN_BANCO
    /// </summary>
    /// <category>Registro Bancário</category>
    /// <registerOperation>Incluir</registerOperation>
    /// <returns>Mensagem de sucesso/erro</returns>
    public string CriaRegistroFinBanco(FinBancoModel registro, IDbTransaction? transaction = null)
    {
        // A null record produces a single message. Otherwise the key checks, the required-field
        // checks, the duplicate check and the integration lookup run in that order.
        if (registro == null)
            _validacoes.Add(NENHUM_PARAMETRO_INFORMADO);
        else
        {
            if (registro.Empresa <= 0)
                _validacoes.Add(EMPRESA_NAO_INFORMADA);
            
            if (registro.Revenda <= 0)
                _validacoes.Add(REVENDA_NAO_INFORMADA);
            
            // Banco 0 is accepted; only negative codes are rejected.
            if (registro.Banco < 0)
                _validacoes.Add(BANCO_NAO_INFORMADO);

            // Adds required-field messages to the same list, so key and field problems are
            // reported together in one exception.
            ValidaCamposObrigatorios(registro);

            // The COUNT query runs only when every earlier check passed, so malformed input never
            // triggers a database round-trip. Any existing row with the same three keys adds the
            // duplicate message.
            if (!_validacoes.Any() && DbContext
                .ObterScalar<long>("SELECT COUNT(*) FROM FIN_BANCO WHERE EMPRESA = :Empresa AND REVENDA = :Revenda AND BANCO = :Banco",
                new FinBancoBaseModel
                {
                    Empresa = registro.Empresa,
                    Revenda = registro.Revenda,
                    Banco = registro.Banco
                },
                transaction) > 0)
            {
                _validacoes.Add(BANCO_JA_INFORMADO);
            }

            // When an integration account is given and all checks passed, RevendaIntegracao is
            // overwritten with the value IntegracaoContabilModulo returns for this Empresa and
            // Revenda. Whatever the caller sent for it is replaced.
            if (!_validacoes.Any() && !string.IsNullOrWhiteSpace(registro.ContaIntegracao))
            {
                var integracaoContabilModulo = new IntegracaoContabilModulo();
                                    
                registro.RevendaIntegracao = integracaoContabilModulo.BuscaRevendaIntegracao(registro.Empresa, registro.Revenda);
            }
        }

        // All collected messages, including the duplicate-key one, are thrown here before any
        // transaction is opened.
        VerificaValidacoes();
        
        // Every :Name placeholder binds to the property of the same name on the record. The digit
        // columns are written as given, without the empty-to-NULL mapping the reads apply.
        const string sql = """
                           INSERT INTO FIN_BANCO (
                           					EMPRESA,
                           					REVENDA,
                           					BANCO,
                           					NRO_BANCO,
                           					AGENCIA,
                           					CONTA,
                           					DES_BANCO,
                           					DES_AGENCIA,
                           					CONVENIO,
                           					ANO_CHEQUE,
                           					NRO_BORDERO,
                           					PRAZO_COMPENSACAO,
                           					NRO_SEQ_REMESSA,
                           					NRO_SEQ_RETORNO,
                           					VAL_CQ_ESPECIAL,
                           					NOSSO_NUMERO,
                           					MODELO_CHEQUE,
                           					TAXA_ADMINISTRADORA,
                           					CARTEIRA,
                           					DIGITO_BANCO,
                           					DIGITO_AGENCIA,
                           					DIGITO_CONTA,
                           					CODIGO_CEDENTE,
                           					TIPO_COBRANCA,
                           					JUROS,
                           					EMISSAO,
                           					INSTRUCAO,
                           					INSTRUCAO1,
                           					INSTRUCAO2,
                           					CONSIDERAR_VENDAS,
                           					IDENTIFICACAO_PAGTO,
                           					CONVENIO_PAGTO,
                           					REMESSA_PAGTO,
                           					RETORNO_PAGTO,
                           					CLIENTE,
                           					NRO_DIAS_VENCTO_VENDOR,
                           					ORIGEM,
                           					CONVENIO_VENDOR,
                           					BANCO_CREDITO,
                           					NUMERO_DIAS_CARTAO,
                           					USO_BANCO,
                           					CIP,
                           					LOCAL_PAGAMENTO,
                           					PRAZO_MAX_PAGTO_VEIC_GARANTIA,
                           					DIAS_VECTO_GARANTIA_APOS_VENDA,
                           					TAXA_COBRANCA,
                           					GARANTIA_BANCARIA,
                           					CONVENIO_LIDER,
                           					CODIGO_CEDENTE_ALFA,
                           					INDICE,
                           					ADMINISTRADORA,
                           					ESTABELECIMENTO,
                           					LAYOUT_PAGFOR,
                           					CONTROLE_PARTICIPANTE,
                           					CONTADOR_PG_GRUPO,
                           					LOGO_BLOQUETO,
                           					CONTADOR_BL_GRUPO,
                           					IMPRIME_PERC_VALOR_JUROS,
                           					CONVENIO_CUSTODIA,
                           					REMESSA_CUSTODIA,
                           					BANCO_ATIVO,
                           					CARTEIRA_VARIACAO,
                           					NUMERO_CONTRATO,
                           					CARTEIRA_PROPOSTA,
                           					INSTRUCAO_PROPOSTA,
                           					CONSIDERAR_BLOQUETO_PROPOSTA,
                           					INSTRUCAO_PAGAMENTO,
                           					INSTRUCAO_PAGAMENTO_PROPOSTA,
                           					ESPECIE,
                           					INSTRUCAO_RECEBIMENTO_CHEQUE,
                           					REVENDA_INTEGRACAO,
                           					CONTA_INTEGRACAO,
                           					COD_FLASH,
                           					DTA_ENCERRAMENTO,
                           					VENCIMENTO_FIXO,
                           					REGISTRO7,
                           					REGISTRO8,
                           					LAYOUT,
                           					DESTINO_BLOQUETO,
                           					USAR_VALMULTA_DESCONTO,
                           					IDENT_EMPRESA,
                           					BANDEIRA_CARTAO,
                           					NRO_DEVOLUCOES,
                           					BANCO_SERASA,
                           					INFORMACAO_REMESSA_PAGFOR,
                           					NRO_DIAS_VENCTO_CNAB100,
                           					ORIGEM_CNAB100,
                           					GRUPO_CNAB100,
                           					TRANSACAO_CNAB100,
                           					LOCALIZACAO_CNAB100,
                           					MODALIDADE_CARTEIRA,
                           					CALCULA_ATRASO,
                           					TIPO_ENTREGA,
                           					MULTA_ATRASO_BLOQUETO,
                           					TIPO_CARTEIRA,
                           					MULTA_REMESSA,
                           					JUROS_REMESSA,
                           					VAL_MINIMO_J52,
                           					TAXA_ADMINISTRADORA_TR,
                           					OCORRENCIA_DEVOL_CARTEIRA,
                           					USA_HUBBANCARIO_CP,
                           					USA_HUBBANCARIO_CR,
                           					CONCILIADORA_PRODUTO,
                           					CONCILIADORA_OPERADORA,
                           					CONCILIADORA_MODALIDADE,
                           					ORIGEM_PAGAMENTO,
                           					ITAU_CLIENT_ID,
                           					ITAU_CLIENT_SECRET,
                           					ITAU_CHAVE,
                           					USA_ITAU_ONLINE,
                           					ITAU_SCOPE,
                           					AREDONDAR_NA_PRIMEIRA_PARCELA,
                           					NOSSONUMERO_17DIG_BB,
                           					CONTADOR_BL_GRUPO_EMPRESA,
                           					TIPO_ARREDONDAMENTO,
                           					EQUALS_ADQUIRENTE,
                           					EQUALS_BANDEIRA_CARTAO,
                           					LINKBOLETO_NOMEBANCO,
                           					LINKBOLETO_URLBANCO,
                           					LINKBOLETO_INSTRUCAO,
                           					BANCO_BLOQUEADO_CR,
                           					BANCO_BLOQUEADO_CP,
                           					BANCO_BLOQUEADO_CT,
                           					BANCO_BLOQUEADO_CH,
                           					BANCO_BLOQUEADO_AD,
                           					TIPO_BANCO,
                           					DIAS_LIMITE_PAGAMENTO)
                           					VALUES (
                           					:Empresa,
                           					:Revenda,
                           					:Banco,
                           					:NroBanco,
                           					:Agencia,
                           					:Conta,
                           					:DesBanco,
                           					:DesAgencia,
                           					:Convenio,
                           					:AnoCheque,
                           					:NroBordero,
                           					:PrazoCompensacao,
                           					:NroSeqRemessa,
                           					:NroSeqRetorno,
                           					:ValCqEspecial,
                           					:NossoNumero,
                           					:ModeloCheque,
                           					:TaxaAdministradora,
                           					:Carteira,
                           					:DigitoBanco,
                           					:DigitoAgencia,
                           					:DigitoConta,
                           					:CodigoCedente,
                           					:TipoCobranca,
                           					:Juros,
                           					:Emissao,
                           					:Instrucao,
                           					:Instrucao1,
                           					:Instrucao2,
                           					:ConsiderarVendas,
                           					:IdentificacaoPagto,
                           					:ConvenioPagto,
                           					:RemessaPagto,
                           					:RetornoPagto,
                           					:Cliente,
                           					:NroDiasVenctoVendor,
                           					:Origem,
                           					:ConvenioVendor,
                           					:BancoCredito,
                           					:NumeroDiasCartao,
                           					:UsoBanco,
                           					:Cip,
                           					:LocalPagamento,
                           					:PrazoMaxPagtoVeicGarantia,
                           					:DiasVectoGarantiaAposVenda,
                           					:TaxaCobranca,
                           					:GarantiaBancaria,
                           					:ConvenioLider,
                           					:CodigoCedenteAlfa,
                           					:Indice,
                           					:Administradora,
                           					:Estabelecimento,
                           					:LayoutPagfor,
                           					:ControleParticipante,
                           					:ContadorPgGrupo,
                           					:LogoBloqueto,
                           					:ContadorBlGrupo,
                           					:ImprimePercValorJuros,
                           					:ConvenioCustodia,
                           					:RemessaCustodia,
                           					:BancoAtivo,
                           					:CarteiraVariacao,
                           					:NumeroContrato,
                           					:CarteiraProposta,
                           					:InstrucaoProposta,
                           					:ConsiderarBloquetoProposta,
                           					:InstrucaoPagamento,
                           					:InstrucaoPagamentoProposta,
                           					:Especie,
                           					:InstrucaoRecebimentoCheque,
                           					:RevendaIntegracao,
                           					:ContaIntegracao,
                           					:CodFlash,
                           					:DtaEncerramento,
                           					:VencimentoFixo,
                           					:Registro7,
                           					:Registro8,
                           					:Layout,
                           					:DestinoBloqueto,
                           					:UsarValmultaDesconto,
                           					:IdentEmpresa,
                           					:BandeiraCartao,
                           					:NroDevolucoes,
                           					:BancoSerasa,
                           					:InformacaoRemessaPagfor,
                           					:NroDiasVenctoCnab100,
                           					:OrigemCnab100,
                           					:GrupoCnab100,
                           					:TransacaoCnab100,
                           					:LocalizacaoCnab100,
                           					:ModalidadeCarteira,
                           					:CalculaAtraso,
                           					:TipoEntrega,
                           					:MultaAtrasoBloqueto,
                           					:TipoCarteira,
                           					:MultaRemessa,
                           					:JurosRemessa,
                           					:ValMinimoJ52,
                           					:TaxaAdministradoraTr,
                           					:OcorrenciaDevolCarteira,
                           					:UsaHubbancarioCp,
                           					:UsaHubbancarioCr,
                           					:ConciliadoraProduto,
                           					:ConciliadoraOperadora,
                           					:ConciliadoraModalidade,
                           					:OrigemPagamento,
                           					:ItauClientId,
                           					:ItauClientSecret,
                           					:ItauChave,
                           					:UsaItauOnline,
                           					:ItauScope,
                           					:AredondarNaPrimeiraParcela,
                           					:Nossonumero17digBb,
                           					:ContadorBlGrupoEmpresa,
                           					:TipoArredondamento,
                           					:EqualsAdquirente,
                           					:EqualsBandeiraCartao,
                           					:LinkboletoNomebanco,
                           					:LinkboletoUrlbanco,
                           					:LinkboletoInstrucao,
                           					:BancoBloqueadoCr,
                           					:BancoBloqueadoCp,
                           					:BancoBloqueadoCt,
                           					:BancoBloqueadoCh,
                           					:BancoBloqueadoAd,
                           					:TipoBanco,
                           					:DiasLimitePagamento)
                           """;
        // If the caller supplied no transaction, one is opened here and flagged as owned. Only an
        // owned transaction is committed or rolled back by this method; a caller's transaction is
        // left for the caller to finish.
        var transactionTemp = false;
        if (transaction == null)
        {
            transaction = DbContext.BeginTrasaction();
            transactionTemp = true;
        }

        try
        {
            // The null guard yields zero affected rows. Because VerificaValidacoes has already
            // thrown for a null record, the insert always runs on this path.
            var qtdeLinhas = registro != null ? DbContext.Execute(sql, registro, transaction) : 0;

            if (qtdeLinhas > 0)
            {
                // The logo is cleared on the record before it is logged, so the audit entry does
                // not carry the logo contents. This happens after the INSERT has already written
                // it.
                registro!.LogoBloqueto = null;
                // The log key joins the three keys with hyphens; for example, Empresa 3, Revenda
                // 1, Banco 12 gives "3-1-12". The same record is passed as both the before and
                // after state for an insert.
                _funcoesGerais.GravaLogAlteracao(registro.Empresa, registro.Revenda, "I", "FIN_BANCO", $"{registro.Empresa}-{registro.Revenda}-{registro.Banco}", registro, registro);
                // The counter rows are created inside the same transaction, so they are committed
                // or rolled back together with the new bank row.
                AtualizaContadorBloqueto(registro, transaction);

                // The commit happens only after the log and counter steps succeed; a failure in
                // either goes to the catch block instead.
                if (transactionTemp)
                    DbContext.CommitTransaction();
                
                return "Registro gravado com sucesso";
            }

            // An insert that affects no rows is reported through this message rather than an
            // exception.
            return "Nenhum registro foi gravado";
        }
        catch
        {
            // An owned transaction is rolled back on any failure, and the bare throw rethrows the
            // original exception with its stack trace intact.
            if (transactionTemp)
            {
                DbContext.RollbackTransaction();
            }

            throw;
        }
    }
    #endregion

    #region Alterar
    /// <summary>
    /// Atualiza um registro da FIN_BANCO
    /// </summary>
    /// <category>Registro Bancário</category>
    /// <registerOperation>Alterar</registerOperation>
    /// <returns>Mensagem de sucesso/erro</returns>
    public string AlteraRegistroFinBanco(FinBancoModel registro, FinBancoBaseModel identificadorRegistro,  IDbTransaction? transaction = null)
    {
        // Remains null unless the existing row is read below; a null here later makes the UPDATE
        // be skipped.
        var antes = default(FinBancoModel)!;
        if (identificadorRegistro == null)
            _validacoes.Add(NENHUM_PARAMETRO_INFORMADO);
        else
        {
            if (identificadorRegistro.Empresa <= 0)
                _validacoes.Add(EMPRESA_NAO_INFORMADA);

            if (identificadorRegistro.Revenda <= 0)
                _validacoes.Add(REVENDA_NAO_INFORMADA);
            
            if (identificadorRegistro.Banco < 0)
                _validacoes.Add(BANCO_NAO_INFORMADO);
            
            // The required-field rules are the same as on insert and are checked against the new
            // values, not the stored row.
            ValidaCamposObrigatorios(registro);

            // Only the Banco code must match the identifier. It is compared only when everything
            // else passed, so the code of an existing bank cannot be changed through this method.
            if (!_validacoes.Any() && identificadorRegistro.Banco != registro.Banco)
                _validacoes.Add(BANCO_DIVERGENTE);
            
            // Reading the current row reuses ObterRegistroFinBanco, which runs its own key checks
            // on the same list. Since the list is empty at this point, those checks cannot throw
            // for keys already validated here.
            if (!_validacoes.Any())
                antes = ObterRegistroFinBanco(identificadorRegistro, transaction);
            
            // As on insert, a non-blank integration account makes RevendaIntegracao be replaced.
            // The value is looked up with the identifier's Empresa and Revenda rather than the
            // record's.
            if(!_validacoes.Any() && !string.IsNullOrWhiteSpace(registro.ContaIntegracao))
            {
                var integracaoContabilModulo = new IntegracaoContabilModulo();
                                    
                // The lookup uses the identifier's keys, so the value matches the row being
                // updated.
                registro.RevendaIntegracao = integracaoContabilModulo.BuscaRevendaIntegracao(identificadorRegistro.Empresa, identificadorRegistro.Revenda);
            }
        }

        // Every message collected above is thrown here together, before a transaction is opened.
        VerificaValidacoes();
        
        // SET also rewrites the three key columns from the new record, while WHERE locates the row
        // through the Original* parameters, so the row is found by its current keys.
        const string sql = """
                            UPDATE FIN_BANCO SET 
                            						EMPRESA = :Empresa,
                            						REVENDA = :Revenda,
                            						BANCO = :Banco,
                            						NRO_BANCO = :NroBanco,
                            						AGENCIA = :Agencia,
                            						CONTA = :Conta,
                            						DES_BANCO = :DesBanco,
                            						DES_AGENCIA = :DesAgencia,
                            						CONVENIO = :Convenio,
                            						ANO_CHEQUE = :AnoCheque,
                            						NRO_BORDERO = :NroBordero,
                            						PRAZO_COMPENSACAO = :PrazoCompensacao,
                            						NRO_SEQ_REMESSA = :NroSeqRemessa,
                            						NRO_SEQ_RETORNO = :NroSeqRetorno,
                            						VAL_CQ_ESPECIAL = :ValCqEspecial,
                            						NOSSO_NUMERO = :NossoNumero,
                            						MODELO_CHEQUE = :ModeloCheque,
                            						TAXA_ADMINISTRADORA = :TaxaAdministradora,
                            						CARTEIRA = :Carteira,
                            						DIGITO_BANCO = :DigitoBanco,
                            						DIGITO_AGENCIA = :DigitoAgencia,
                            						DIGITO_CONTA = :DigitoConta,
                            						CODIGO_CEDENTE = :CodigoCedente,
                            						TIPO_COBRANCA = :TipoCobranca,
                            						JUROS = :Juros,
                            						EMISSAO = :Emissao,
                            						INSTRUCAO = :Instrucao,
                            						INSTRUCAO1 = :Instrucao1,
                            						INSTRUCAO2 = :Instrucao2,
                            						CONSIDERAR_VENDAS = :ConsiderarVendas,
                            						IDENTIFICACAO_PAGTO = :IdentificacaoPagto,
                            						CONVENIO_PAGTO = :ConvenioPagto,
                            						REMESSA_PAGTO = :RemessaPagto,
                            						RETORNO_PAGTO = :RetornoPagto,
                            						CLIENTE = :Cliente,
                            						NRO_DIAS_VENCTO_VENDOR = :NroDiasVenctoVendor,
                            						ORIGEM = :Origem,
                            						CONVENIO_VENDOR = :ConvenioVendor,
                            						BANCO_CREDITO = :BancoCredito,
                            						NUMERO_DIAS_CARTAO = :NumeroDiasCartao,
                            						USO_BANCO = :UsoBanco,
                            						CIP = :Cip,
                            						LOCAL_PAGAMENTO = :LocalPagamento,
                            						PRAZO_MAX_PAGTO_VEIC_GARANTIA = :PrazoMaxPagtoVeicGarantia,
                            						DIAS_VECTO_GARANTIA_APOS_VENDA = :DiasVectoGarantiaAposVenda,
                            						TAXA_COBRANCA = :TaxaCobranca,
                            						GARANTIA_BANCARIA = :GarantiaBancaria,
                            						CONVENIO_LIDER = :ConvenioLider,
                            						CODIGO_CEDENTE_ALFA = :CodigoCedenteAlfa,
                            						INDICE = :Indice,
                            						ADMINISTRADORA = :Administradora,
                            						ESTABELECIMENTO = :Estabelecimento,
                            						LAYOUT_PAGFOR = :LayoutPagfor,
                            						CONTROLE_PARTICIPANTE = :ControleParticipante,
                            						CONTADOR_PG_GRUPO = :ContadorPgGrupo,
                            						LOGO_BLOQUETO = :LogoBloqueto,
                            						CONTADOR_BL_GRUPO = :ContadorBlGrupo,
                            						IMPRIME_PERC_VALOR_JUROS = :ImprimePercValorJuros,
                            						CONVENIO_CUSTODIA = :ConvenioCustodia,
                            						REMESSA_CUSTODIA = :RemessaCustodia,
                            						BANCO_ATIVO = :BancoAtivo,
                            						CARTEIRA_VARIACAO = :CarteiraVariacao,
                            						NUMERO_CONTRATO = :NumeroContrato,
                            						CARTEIRA_PROPOSTA = :CarteiraProposta,
                            						INSTRUCAO_PROPOSTA = :InstrucaoProposta,
                            						CONSIDERAR_BLOQUETO_PROPOSTA = :ConsiderarBloquetoProposta,
                            						INSTRUCAO_PAGAMENTO = :InstrucaoPagamento,
                            						INSTRUCAO_PAGAMENTO_PROPOSTA = :InstrucaoPagamentoProposta,
                            						ESPECIE = :Especie,
                            						INSTRUCAO_RECEBIMENTO_CHEQUE = :InstrucaoRecebimentoCheque,
                            						REVENDA_INTEGRACAO = :RevendaIntegracao,
                            						CONTA_INTEGRACAO = :ContaIntegracao,
                            						COD_FLASH = :CodFlash,
                            						DTA_ENCERRAMENTO = :DtaEncerramento,
                            						VENCIMENTO_FIXO = :VencimentoFixo,
                            						REGISTRO7 = :Registro7,
                            						REGISTRO8 = :Registro8,
                            						LAYOUT = :Layout,
                            						DESTINO_BLOQUETO = :DestinoBloqueto,
                            						USAR_VALMULTA_DESCONTO = :UsarValmultaDesconto,
                            						IDENT_EMPRESA = :IdentEmpresa,
                            						BANDEIRA_CARTAO = :BandeiraCartao,
                            						NRO_DEVOLUCOES = :NroDevolucoes,
                            						BANCO_SERASA = :BancoSerasa,
                            						INFORMACAO_REMESSA_PAGFOR = :InformacaoRemessaPagfor,
                            						NRO_DIAS_VENCTO_CNAB100 = :NroDiasVenctoCnab100,
                            						ORIGEM_CNAB100 = :OrigemCnab100,
                            						GRUPO_CNAB100 = :GrupoCnab100,
                            						TRANSACAO_CNAB100 = :TransacaoCnab100,
                            						LOCALIZACAO_CNAB100 = :LocalizacaoCnab100,
                            						MODALIDADE_CARTEIRA = :ModalidadeCarteira,
                            						CALCULA_ATRASO = :CalculaAtraso,
                            						TIPO_ENTREGA = :TipoEntrega,
                            						MULTA_ATRASO_BLOQUETO = :MultaAtrasoBloqueto,
                            						TIPO_CARTEIRA = :TipoCarteira,
                            						MULTA_REMESSA = :MultaRemessa,
                            						JUROS_REMESSA = :JurosRemessa,
                            						VAL_MINIMO_J52 = :ValMinimoJ52,
                            						TAXA_ADMINISTRADORA_TR = :TaxaAdministradoraTr,
                            						OCORRENCIA_DEVOL_CARTEIRA = :OcorrenciaDevolCarteira,
                            						USA_HUBBANCARIO_CP = :UsaHubbancarioCp,
                            						USA_HUBBANCARIO_CR = :UsaHubbancarioCr,
                            						CONCILIADORA_PRODUTO = :ConciliadoraProduto,
                            						CONCILIADORA_OPERADORA = :ConciliadoraOperadora,
                            						CONCILIADORA_MODALIDADE = :ConciliadoraModalidade,
                            						ORIGEM_PAGAMENTO = :OrigemPagamento,
                            						ITAU_CLIENT_ID = :ItauClientId,
                            						ITAU_CLIENT_SECRET = :ItauClientSecret,
                            						ITAU_CHAVE = :ItauChave,
                            						USA_ITAU_ONLINE = :UsaItauOnline,
                            						ITAU_SCOPE = :ItauScope,
                            						AREDONDAR_NA_PRIMEIRA_PARCELA = :AredondarNaPrimeiraParcela,
                            						NOSSONUMERO_17DIG_BB = :Nossonumero17digBb,
                            						CONTADOR_BL_GRUPO_EMPRESA = :ContadorBlGrupoEmpresa,
                            						TIPO_ARREDONDAMENTO = :TipoArredondamento,
                            						EQUALS_ADQUIRENTE = :EqualsAdquirente,
                            						EQUALS_BANDEIRA_CARTAO = :EqualsBandeiraCartao,
                            						LINKBOLETO_NOMEBANCO = :LinkboletoNomebanco,
                            						LINKBOLETO_URLBANCO = :LinkboletoUrlbanco,
                            						LINKBOLETO_INSTRUCAO = :LinkboletoInstrucao,
                            						BANCO_BLOQUEADO_CR = :BancoBloqueadoCr,
                            						BANCO_BLOQUEADO_CP = :BancoBloqueadoCp,
                            						BANCO_BLOQUEADO_CT = :BancoBloqueadoCt,
                            						BANCO_BLOQUEADO_CH = :BancoBloqueadoCh,
                            						BANCO_BLOQUEADO_AD = :BancoBloqueadoAd,
                            						TIPO_BANCO = :TipoBanco,
                            						DIAS_LIMITE_PAGAMENTO = :DiasLimitePagamento
                            					WHERE
                            						EMPRESA = :OriginalEmpresa
                            					AND REVENDA = :OriginalRevenda
                            					AND BANCO = :OriginalBanco
                            """;
        
        // Same ownership rule as on insert: a transaction is opened and finished here only when
        // the caller passed none.
        var isTransactionTemp = false;
        if (transaction == null)
        {
            transaction = DbContext.BeginTrasaction();
            isTransactionTemp = true;
        }

        try
        {
            // One parameter object supplies both the SET values and the Original* WHERE values; it
            // is built from the new record and the identifier.
            var items = new FinBancoUpdateModel(registro, identificadorRegistro);

            // When no existing row was found, antes is null, the UPDATE is not sent, and the
            // method reports that nothing was updated.
            var qtdeLinhas = antes != null ? DbContext.Execute(sql, items, transaction) : 0;

            if (qtdeLinhas > 0)
            {
                // The logo is cleared on both snapshots before logging, so neither side of the
                // audit entry carries it.
                registro.LogoBloqueto = null;
                antes.LogoBloqueto = null;
                // Unlike insert, the log receives the row as it was read before the change and the
                // new record, with operation code "A".
                _funcoesGerais.GravaLogAlteracao(registro.Empresa, registro.Revenda, "A", "FIN_BANCO", $"{registro.Empresa}-{registro.Revenda}-{registro.Banco}", antes, registro);
                // Runs after the update in the same transaction, so a newly enabled counter flag
                // gets its GER_NUMERADOR row created and committed together with the change.
                AtualizaContadorBloqueto(registro, transaction);

                if (isTransactionTemp)
                    DbContext.CommitTransaction();

                return "Registro atualizado com sucesso";
            }

            // With zero rows updated, an owned transaction is rolled back before the message is
            // returned.
            if (isTransactionTemp)
                DbContext.RollbackTransaction();

            return "Nenhum registro foi atualizado";
        }
        catch
        {
            // Rolls back only a transaction opened here, then rethrows the original exception
            // unchanged.
            if (isTransactionTemp)
            {
                DbContext.RollbackTransaction();
            }

            throw;
        }
    }

    /// <summary>
    /// Makes sure a GER_NUMERADOR row exists for this bank's bloqueto counter for each counter flag
    /// set to 'S'. It only inserts a row with PROXIMO_NUMERO 1 when none is found, and it never
    /// changes an existing row. It runs in the caller's transaction, so its inserts share the
    /// outcome of the bank insert or update. Example: NroBanco 7, Empresa 3 and both flags 'S' with
    /// no rows present insert one row for Empresa 1, Revenda 1 and one for Empresa 3, Revenda 1,
    /// both named "BLOQUETO_007".
    /// </summary>
    private void AtualizaContadorBloqueto(FinBancoModel registro, IDbTransaction transaction)
    {
        const string tabela = "FIN_BANCO";
        // The "000" format pads to at least three digits: NroBanco 7 gives "BLOQUETO_007", 45
        // gives "BLOQUETO_045", and 1234 gives "BLOQUETO_1234".
        var numerador = "BLOQUETO_" + registro.NroBanco.ToString("000");

        // Shared insert for both counter scopes. It captures numerador, tabela and the
        // transaction, so the caller supplies only the Empresa and Revenda to store.
        var Inserir = new Action<int, int>((Empresa, Revenda) =>
        {

            const string sqlInsert = "INSERT INTO GER_NUMERADOR (EMPRESA, REVENDA, NUMERADOR, TABELA, PROXIMO_NUMERO) VALUES ( :Empresa, :Revenda, :numerador, :tabela, 1 )";
            DbContext.Execute(sqlInsert, new
            {
                Empresa,
                Revenda,
                numerador,
                tabela

            }, transaction);
        });

        // The group-wide counter is checked first.
        if (registro.ContadorBlGrupo == 'S')
        {
            // The lookup filters only on table and numerator, so any existing row for this
            // numerator counts as present, whatever its Empresa or Revenda.
            const string sql = "SELECT PROXIMO_NUMERO FROM GER_NUMERADOR WHERE TABELA = :tabela AND NUMERADOR = :numerador " + " " +
                                    "";
            var proximoNumero = DbContext.ObterScalar<long?>(sql, new
            {
                tabela = tabela,
                numerador = numerador
            }, transaction);

            // A null result, meaning nothing was found, triggers creation of the counter row
            // starting at 1.
            if (proximoNumero == null)
            {
                // The group-wide counter is stored under Empresa 1, Revenda 1.
                Inserir(1, 1);
            }
        }

        // Checked independently of the group flag, so both counters can be created in one call.
        if (registro.ContadorBlGrupoEmpresa == 'S')
        {
            // This lookup adds EMPRESA, so it finds a row for this company. Because the group row
            // above is stored with Empresa 1, a record with Empresa 1 and both flags set finds
            // that row and inserts nothing more.
            const string sql = "SELECT PROXIMO_NUMERO FROM GER_NUMERADOR WHERE TABELA = :tabela AND NUMERADOR = :numerador AND EMPRESA = :Empresa " + " " +
                                    "";
            var proximoNumero = DbContext.ObterScalar<long?>(sql, new
            {
                Empresa = registro.Empresa,
                tabela = tabela,
                numerador = numerador
            }, transaction);

            if (proximoNumero == null)
            {
                // The per-company counter is stored under the record's Empresa with Revenda 1.
                Inserir(registro.Empresa, 1);
            }
        }
    }
    #endregion

    #region Validacoes
    /// <summary>
    /// Adds a message for each missing required field and throws nothing itself; the calling method
    /// throws them through VerificaValidacoes. The record must not be null here.
    /// </summary>
    private void ValidaCamposObrigatorios(FinBancoModel registro)
    {
        // Numeric fields reject only negative values, so 0 passes for NroBanco, Agencia and
        // ModeloCheque. Text fields must contain at least one non-whitespace character.
        if (registro.NroBanco < 0) _validacoes.Add(NRO_BANCO_NAO_INFORMADO);
        if (registro.Agencia < 0) _validacoes.Add(AGENCIA_NAO_INFORMADO);
        if (string.IsNullOrWhiteSpace(registro.Conta)) _validacoes.Add(CONTA_NAO_INFORMADO);
        if (string.IsNullOrWhiteSpace(registro.DesBanco)) _validacoes.Add(DESCRICAO_BANCO_NAO_INFORMADA);
        if (string.IsNullOrWhiteSpace(registro.DesAgencia)) _validacoes.Add(DESCRICAO_AGENCIA_NAO_INFORMADA);
        if (registro.ModeloCheque < 0) _validacoes.Add(MODELO_CHEQUE_NAO_INFORMADO);
        // These two fields reject exactly 0, the value they hold when the caller never set them.
        if (registro.ConsiderarBloquetoProposta == 0) _validacoes.Add(BLOQUETO_PROPOSTA_NAO_INFORMADO);
        if (registro.TipoCarteira == 0) _validacoes.Add(TIPO_CARTEIRA_NAO_INFORMADA);
    }
    #endregion
    #region Excluir
    /// <summary>
    /// Exclui um registro da FIN_BANCO de acordo com os parametros passados
    /// </summary>
    /// <category>Registro Bancário</category>
    /// <registerOperation>Excluir</registerOperation>
    /// <returns>Mensagem de sucesso/erro</returns>
    public string ExcluiRegistroFinBanco(int Empresa, int Revenda, int Banco, IDbTransaction? transaction = null)
    {
        // As in the other methods, zero or negative Empresa or Revenda and negative Banco are
        // rejected, and all the messages are thrown together.
        if (Empresa <= 0)
            _validacoes.Add(EMPRESA_NAO_INFORMADA);

        if (Revenda <= 0)
            _validacoes.Add(REVENDA_NAO_INFORMADA);
        
        if (Banco < 0)
            _validacoes.Add(BANCO_NAO_INFORMADO);

        // The usage check queries the database before VerificaValidacoes. It therefore runs even
        // when the key checks above already failed, and its message joins theirs in the same
        // exception.
        VerificaSeBancoEstaEmUso(Empresa, Revenda, Banco, transaction);
        
        VerificaValidacoes();

        // The current row is read before deletion so that the audit log can record what was
        // removed. This read uses the caller's transaction, or none if the caller passed none.
        var antes = ObterRegistroFinBanco(new FinBancoBaseModel
        {
            Empresa = Empresa,
            Revenda = Revenda,
            Banco = Banco
        }, transaction);

        // Rows in FIN_BANCO_ESTABELECIMENTO and FIN_BANCO_OCORRENCIA with the same three keys are
        // deleted first, in the same transaction, and the FIN_BANCO row is deleted last.
        const string sqlFIN_BANCO = "DELETE FROM FIN_BANCO WHERE EMPRESA = :Empresa AND REVENDA = :Revenda AND BANCO = :Banco ";
        const string sqlFIN_BANCO_ESTABELECIMENTO = "DELETE FROM FIN_BANCO_ESTABELECIMENTO WHERE EMPRESA = :Empresa AND REVENDA = :Revenda AND BANCO = :Banco ";
        const string sqlFIN_BANCO_OCORRENCIA = "DELETE FROM FIN_BANCO_OCORRENCIA WHERE EMPRESA = :Empresa AND REVENDA = :Revenda AND BANCO = :Banco ";
        // Same ownership rule as insert and update: only a transaction opened here is committed or
        // rolled back here.
        var isTransactionTemp = false;
        if (transaction == null)
        {
            transaction = DbContext.BeginTrasaction();
            isTransactionTemp = true;
        }

        try
        {
            // limpa dependencias
            DbContext.Execute(sqlFIN_BANCO_ESTABELECIMENTO, new FinBancoModel
            {
                Empresa = Empresa,
                Revenda = Revenda,
                Banco = Banco
            }, transaction);
            
            
            // The dependent deletes need not remove anything. Their affected-row counts are
            // ignored, and only the main delete decides success.
            DbContext.Execute(sqlFIN_BANCO_OCORRENCIA, new FinBancoModel
            {
                Empresa = Empresa,
                Revenda = Revenda,
                Banco = Banco
            }, transaction);

            // The row count of this statement alone decides whether the delete succeeded.
            var qtdeLinhas = DbContext.Execute(sqlFIN_BANCO, new FinBancoModel
            {
                Empresa = Empresa,
                Revenda = Revenda,
                Banco = Banco
            }, transaction);

            // A count above zero means the bank row was deleted, so the log is written and an
            // owned transaction is committed.
            if (qtdeLinhas > 0)
            {
                antes.LogoBloqueto = null;
                // The row read before the delete is passed as both the before and after state,
                // with operation code "E".
                _funcoesGerais.GravaLogAlteracao(Empresa, Revenda, "E", "FIN_BANCO", $"{Empresa}-{Revenda}-{Banco}", antes, antes);

                if (isTransactionTemp)
                    DbContext.CommitTransaction();

                // The message includes the count; for example, "1 registro(s) excluído(s) com
                // sucesso".
                return qtdeLinhas + " registro(s) excluído(s) com sucesso";
            }

            // When the bank row did not exist, rolling back an owned transaction also undoes the
            // dependent deletes above. With a caller's transaction, that decision stays with the
            // caller.
            if (isTransactionTemp)
                DbContext.RollbackTransaction();

            return "Nenhum registro foi excluído.";
        }
        catch 
        {
            // Any failure rolls back an owned transaction, including the dependent deletes, and
            // rethrows the original exception.
            if (isTransactionTemp)
            {
                DbContext.RollbackTransaction();
            }

            throw;
        }
    }
    #endregion

    #region Validações
    /// <summary>
    /// Adds BANCO_EM_USO to _validacoes when any listed table still references this bank, without
    /// throwing itself. For example, matches in FIN_TITULO and FIN_SALDO_BANCO yield a message
    /// ending in "FIN_TITULO.BANCO, FIN_SALDO_BANCO".
    /// </summary>
    private void VerificaSeBancoEstaEmUso(int Empresa, int Revenda, int Banco, IDbTransaction? transaction = null)
    {
        // One labelled SELECT per referencing column, combined with UNION ALL and then collapsed
        // by DISTINCT, so each label appears once however many rows match. Labels with a ".COLUMN"
        // suffix tell apart several columns of the same table. The branch column differs per
        // table, for example REVENDA_PAGAMENTO or REVENDA_ATUAL. The FIN_BANCO branch matches
        // other banks whose BANCO_CREDITO points at this one.
        const string sql = """
                                  SELECT DISTINCT tmp.tabela
                                  			FROM (
                                  					SELECT 'COT_ADMINISTRADORA_PAGTO' 			tabela FROM COT_ADMINISTRADORA_PAGTO	WHERE EMPRESA = :Empresa		AND REVENDA_PAGAMENTO = :Revenda AND BANCO = :Banco						UNION ALL
                                  					SELECT 'COT_CONTRATO' 						tabela FROM COT_CONTRATO				WHERE EMPRESA_ATUAL = :Empresa	AND REVENDA_ATUAL = :Revenda	 AND BANCO = :Banco						UNION ALL
                                  					SELECT 'FAT_CLIENTE_BCO_FCAIXA' 			tabela FROM FAT_CLIENTE_BCO_FCAIXA		WHERE EMPRESA = :Empresa		AND REVENDA = :Revenda			 AND BANCO = :Banco						UNION ALL
                                  					SELECT 'FAT_OPERACAO_CONDICAO' 				tabela FROM FAT_OPERACAO_CONDICAO		WHERE EMPRESA = :Empresa		AND REVENDA = :Revenda			 AND BANCO = :Banco						UNION ALL
                                  					SELECT 'FAT_PAYHUB_ENVIO' 					tabela FROM FAT_PAYHUB_ENVIO			WHERE EMPRESA = :Empresa		AND REVENDA = :Revenda			 AND BANCO = :Banco						UNION ALL
                                  					SELECT 'FAT_REF_CONDICAO_BANCO' 			tabela FROM FAT_REF_CONDICAO_BANCO		WHERE EMPRESA = :Empresa		AND REVENDA = :Revenda			 AND BANCO = :Banco						UNION ALL
                                  					SELECT 'FIN_BANCO' 							tabela FROM FIN_BANCO					WHERE EMPRESA = :Empresa		AND REVENDA = :Revenda			 AND BANCO_CREDITO = :Banco				UNION ALL
                                  					SELECT 'FIN_BORDERO' 						tabela FROM FIN_BORDERO					WHERE EMPRESA = :Empresa		AND REVENDA = :Revenda			 AND BANCO = :Banco						UNION ALL
                                  					SELECT 'FIN_CONTA_OPENBANKING' 				tabela FROM FIN_CONTA_OPENBANKING		WHERE EMPRESA = :Empresa		AND REVENDA = :Revenda			 AND BANCO = :Banco						UNION ALL
                                  					SELECT 'FIN_DEVOLUCAO_CHEQUE' 				tabela FROM FIN_DEVOLUCAO_CHEQUE		WHERE EMPRESA = :Empresa		AND REVENDA_DEVOLUCAO = :Revenda AND BANCO = :Banco						UNION ALL
                                  					SELECT 'FIN_LAYOUTCHEQUE' 					tabela FROM FIN_LAYOUTCHEQUE			WHERE EMPRESA = :Empresa		AND REVENDA = :Revenda			 AND BANCO = :Banco						UNION ALL
                                  					SELECT 'FIN_PARAMETRO.BANCO'				tabela FROM FIN_PARAMETRO				WHERE EMPRESA = :Empresa		AND REVENDA = :Revenda			 AND BANCO = :Banco						UNION ALL
                                  					SELECT 'FIN_PARAMETRO.BANCO_FCP'			tabela FROM FIN_PARAMETRO				WHERE EMPRESA = :Empresa		AND REVENDA = :Revenda			 AND BANCO_FCP = :Banco					UNION ALL
                                  					SELECT 'FIN_PARAMETRO.BANCO_ICMS_ANTEC' 	tabela FROM FIN_PARAMETRO				WHERE EMPRESA = :Empresa		AND REVENDA = :Revenda			 AND BANCO_ICMS_ANTEC = :Banco			UNION ALL
                                  					SELECT 'FIN_PARAMETRO.BANCO_DIFAL'			tabela FROM FIN_PARAMETRO				WHERE EMPRESA = :Empresa		AND REVENDA = :Revenda			 AND BANCO_DIFAL = :Banco				UNION ALL
                                  					SELECT 'FIN_REFCRUZADA' 					tabela FROM FIN_REFCRUZADA				WHERE EMPRESA = :Empresa		AND REVENDA = :Revenda			 AND BANCO = :Banco						UNION ALL
                                  					SELECT 'FIN_SALDO_BANCO' 					tabela FROM FIN_SALDO_BANCO				WHERE EMPRESA = :Empresa		AND REVENDA = :Revenda			 AND BANCO = :Banco						UNION ALL
                                  					SELECT 'FIN_TITULO.BANCO'					tabela FROM FIN_TITULO					WHERE EMPRESA = :Empresa		AND REVENDA = :Revenda			 AND BANCO = :Banco						UNION ALL
                                  					SELECT 'FIN_TITULO.BANCO_REMESSA'			tabela FROM FIN_TITULO					WHERE EMPRESA = :Empresa		AND REVENDA = :Revenda			 AND BANCO_REMESSA = :Banco				UNION ALL
                                  					SELECT 'FIN_TITULO_ORIGEM.BANCO'			tabela FROM FIN_TITULO_ORIGEM			WHERE EMPRESA = :Empresa		AND REVENDA = :Revenda			 AND BANCO = :Banco						UNION ALL
                                  					SELECT 'FIN_TITULO_ORIGEM.BANCO_REMESSA'	tabela FROM FIN_TITULO_ORIGEM			WHERE EMPRESA = :Empresa		AND REVENDA = :Revenda			 AND BANCO_REMESSA = :Banco				UNION ALL
                                  					SELECT 'FIN_TITULO_PAGAMENTO' 				tabela FROM FIN_TITULO_PAGAMENTO		WHERE EMPRESA = :Empresa		AND REVENDA_PAGAMENTO = :Revenda AND BANCO = :Banco						UNION ALL
                                  					SELECT 'GER_REFERENCIA_FATOS' 				tabela FROM GER_REFERENCIA_FATOS		WHERE EMPRESA = :Empresa		AND REVENDA = :Revenda			 AND BANCO = :Banco						UNION ALL
                                  					SELECT 'GER_REVENDA' 						tabela FROM GER_REVENDA					WHERE EMPRESA = :Empresa		AND REVENDA = :Revenda			 AND BANCO_ADIANTAMENTO_PAYHUB = :Banco UNION ALL
                                  					SELECT 'HON_OPERADORA' 						tabela FROM HON_OPERADORA				WHERE EMPRESA = :Empresa		AND REVENDA = :Revenda			 AND BANCO = :Banco						UNION ALL
                                  					SELECT 'ING_PARAMETRO' 						tabela FROM ING_PARAMETRO				WHERE EMPRESA = :Empresa		AND REVENDA = :Revenda			 AND BANCO = :Banco						UNION ALL
                                  					SELECT 'TOY_PARAMETRO' 						tabela FROM TOY_PARAMETRO				WHERE EMPRESA = :Empresa		AND REVENDA = :Revenda			 AND BANCO_DCHECK = :Banco				UNION ALL
                                  					SELECT 'VEI_GARANTIA_BANCARIA' 				tabela FROM VEI_GARANTIA_BANCARIA		WHERE EMPRESA = :Empresa		AND REVENDA = :Revenda			 AND BANCO = :Banco						UNION ALL
                                  					SELECT 'VEI_VEICULO' 						tabela FROM VEI_VEICULO					WHERE EMPRESA = :Empresa		AND REVENDA_BANCO = :Revenda	 AND BANCO = :Banco						UNION ALL
                                  					SELECT 'VTX_PARAMETRO' 						tabela FROM VTX_PARAMETRO				WHERE EMPRESA = :Empresa		AND REVENDA = :Revenda			 AND BANCO_AD = :Banco					UNION ALL
                                  					SELECT 'VTX_TIPO_PAGAMENTO' 				tabela FROM VTX_TIPO_PAGAMENTO			WHERE EMPRESA = :Empresa		AND REVENDA = :Revenda			 AND BANCO = :Banco						UNION ALL
                                  					SELECT 'VWB_PARAMETRO.BANCO_PECAS' 			tabela FROM VWB_PARAMETRO				WHERE EMPRESA = :Empresa		AND REVENDA = :Revenda			 AND BANCO_PECAS = :Banco				UNION ALL
                                  					SELECT 'VWB_PARAMETRO.BANCO_VEICULO' 		tabela FROM VWB_PARAMETRO				WHERE EMPRESA = :Empresa		AND REVENDA = :Revenda			 AND BANCO_VEICULO = :Banco				UNION ALL
                                  					SELECT 'VWB_PARAMETRO.BANCO_ICMS_PECAS' 	tabela FROM VWB_PARAMETRO				WHERE EMPRESA = :Empresa		AND REVENDA = :Revenda			 AND BANCO_ICMS_PECAS = :Banco			UNION ALL
                                  					SELECT 'VWB_PARAMETRO.BANCO_ICMS_VEICULO' 	tabela FROM VWB_PARAMETRO				WHERE EMPRESA = :Empresa		AND REVENDA = :Revenda			 AND BANCO_ICMS_VEICULO = :Banco
                                  				) tmp 
                                  
                                  
                                  
                      """;
        
        // The three properties on the throwaway model supply :Empresa, :Revenda and :Banco for
        // every part of the union.
        var tabelas = DbContext.ObterLista<string>(sql, new FinBancoModel
        {
            Banco = Banco,
            Empresa = Empresa,
            Revenda = Revenda
        }, transaction);

        // The property pattern accepts only a non-null, non-empty list, so no references means no
        // message.
        if (tabelas is {Count: not 0 } )
        {
            // The labels are joined with comma and space into the {0} slot of the message.
            _validacoes.Add(string.Format(BANCO_EM_USO, string.Join(", ", tabelas)));
        }
    }
    #endregion

    #region Parametros 
    /// <summary>
    /// Reads three flags from the FIN_PARAMETRO row of the Empresa and Revenda. No transaction
    /// parameter exists, so the read runs outside any caller transaction.
    /// </summary>
    public FinParametrosBanco ObterFinParametrosBanco(int empresa, int revenda)
    {
        const string sql = """
                           	SELECT WEBSERVICE_CONCILIADOR_DTEF WebserviceConciliadorDTEF
                           						,BLOQ_ACRES_BANCO_ESTAB BloqAcresBancoEstab
                           						,UTILIZA_INTEGRA_CONCILIADORA UtilizaIntegraConciliadora 
                           					FROM FIN_PARAMETRO 
                           					WHERE EMPRESA = :empresa 
                           						AND REVENDA = :revenda 
                           """;

        // Returned with the null-forgiving operator; when no FIN_PARAMETRO row exists, the result
        // can still be null.
        return DbContext.Obter<FinParametrosBanco>(sql, new
        {
            empresa,
            revenda
        })!;
    }
    #endregion Parametros 
    
    #region Conciliadora

    /// <summary>
    /// Fills the three conciliadora dropdowns. Each list holds Id and Descricao pairs ordered by
    /// its id column.
    /// </summary>
    public CombosConciliadora ObterCombosConciliadora()
    {
        return new CombosConciliadora
        {
            ConciliadoraProduto = DbContext.ObterLista<ItemCombo>("SELECT ID_PRODUTO Id, DESCRICAO Descricao FROM FAT_CONCILIADORA_PRODUTO ORDER BY ID_PRODUTO"),
            ConciliadoraOperadora = DbContext.ObterLista<ItemCombo>("SELECT ID_OPERADORA Id, DESCRICAO Descricao FROM FAT_CONCILIADORA_OPERADORA ORDER BY ID_OPERADORA"),
            ConciliadoraModalidade = DbContext.ObterLista<ItemCombo>("SELECT ID_MODALIDADE Id, DESCRICAO Descricao FROM FAT_CONCILIADORA_MODALIDADE ORDER BY ID_MODALIDADE")
        };
    }
    #endregion

    #region SelAdministradora
    /// <summary>
    /// Builds a distinct list of banks with a given LAYOUT, limited to the requested filiais, and
    /// hands it to SQLPaginacao, which pages and orders the results by tmp.Banco.
    /// </summary>
    public SQLPaginacaoResultado<ObterAdministradoraPaginadoResult> SelecionaAdministradora(SQLPaginacaoRequest<ObterAdministradoraFilterRequestModel, FiltroSelRegistroAdministradoraModel> request)
    {
        // The WHERE condition on EMPRESA and REVENDA comes from CNPUtils, built from the filiais
        // string in the request.
        var query = "SELECT tmp.Banco, tmp.NroBanco, tmp.DesBanco FROM ( SELECT DISTINCT B.BANCO Banco, B.NRO_BANCO NroBanco, B.DES_BANCO DesBanco " +
                           "\t\t\t\t\t\t\tFROM FIN_BANCO B\n" +
                           "\t\t\t\t\t\t\tWHERE " +
                                CNPUtils.SQLEmpresaRevendaCNPUtils(request.DadosAdicionais.Filiais, "EMPRESA", "REVENDA") +
                           @" ";
        // Maps LayoutIndex to a LAYOUT code: 0 is 'C', 1 is 'R', 3 is 'D', 4 is 'P', and any other
        // value is 'E'. Index 2 selects 'O' and also requires ADMINISTRADORA to be set. For
        // example, index 2 appends " AND B.LAYOUT =  'O' AND B.ADMINISTRADORA IS NOT NULL ".
        var layout = " AND B.LAYOUT = " +
                            (request.DadosAdicionais.LayoutIndex switch
                            {
                                0 => $" 'C' ",
                                1 => $" 'R' ",
                                2 => $" 'O' AND B.ADMINISTRADORA IS NOT NULL ",
                                3 => $" 'D' ",
                                4 => $" 'P' ",
                                _ => $" 'E' ",
                            });

        // The filtered query is closed as the derived table tmp, whose column names the pagination
        // ordering refers to.
        query += layout + " ) tmp ";
        return new SQLPaginacao().SQLPaginationExecute<ObterAdministradoraFilterRequestModel, FiltroSelRegistroAdministradoraModel, ObterAdministradoraPaginadoResult>(request, query, false, "tmp.Banco", false, null);
    }
    #endregion

    #region ObterBanco
    /// <summary>
    /// Turns a comma-separated string into a list containing only integers. Entries int.TryParse
    /// cannot read are dropped, and the rest are rewritten in invariant form. For example, "1,
    /// 007,x,3" becomes "1,7,3", because surrounding spaces and leading zeros parse away and "x" is
    /// removed. A null input behaves like an empty one and yields an empty string.
    /// </summary>
    private static string NormalizaListaBancos(string? bancos)
    {
        return string.Join(",", (bancos ?? string.Empty)
            .Split(',')
            .Select(valor => int.TryParse(valor, out var numero) ? numero.ToString(CultureInfo.InvariantCulture) : null)
            .Where(valor => valor != null));
    }

    /// <summary>
    /// Returns the distinct banks among the listed codes within the given filiais, ordered by code.
    /// </summary>
    public List<ObterBancoModel> ObterBanco(string filiais, string banco)
    {
        // The bank codes reach the IN list only after NormalizaListaBancos, so only integers
        // separated by commas are placed in the SQL text.
        var query = $@"SELECT DISTINCT BANCO Banco, 
						    DES_BANCO NomeBanco, 
						    ESTABELECIMENTO Estabelecimento,
						    TAXA_ADMINISTRADORA TaxaAdministradora,
							ADMINISTRADORA Administradora,
							LAYOUT Layout
						    FROM FIN_BANCO
						    WHERE {CNPUtils.SQLEmpresaRevendaCNPUtils(filiais, "EMPRESA", "REVENDA")} and
                                  BANCO in ({NormalizaListaBancos(banco)})
						    order by BANCO";

        return DbContext.ObterLista<ObterBancoModel>(query);
    }
    #endregion

    #region AdmValida
    /// <summary>
    /// Reports whether the estabelecimento is registered for any of the listed banks, either on the
    /// bank row itself or in FIN_BANCO_ESTABELECIMENTO.
    /// </summary>
    public bool AdmValida(string filiais, string banco, string estabelecimento)
    {
        var bancos = NormalizaListaBancos(banco);
        // The first part of the union matches FIN_BANCO rows by bank codes and establishment only,
        // without a filiais filter. The second part is restricted to the filiais. The
        // estabelecimento value is bound as a parameter, while the codes are normalized and
        // inlined.
        var query = $@"SELECT ESTABELECIMENTO
						   FROM FIN_BANCO
						   WHERE BANCO IN ({bancos}) AND 
								 ESTABELECIMENTO = :estabelecimento
						   
						   UNION ALL 
						   
						   SELECT ESTABELECIMENTO
						   FROM FIN_BANCO_ESTABELECIMENTO
						   WHERE {CNPUtils.SQLEmpresaRevendaCNPUtils(filiais, "EMPRESA", "REVENDA")} AND
								 BANCO IN ({bancos}) AND 
								 ESTABELECIMENTO = :estabelecimento";

        // True when the scalar read returns a non-empty value. No matching row, or a null or empty
        // ESTABELECIMENTO in the first returned row, gives false.
        return !string.IsNullOrEmpty(DbContext.ExecuteScalar<string>(query, new
        {
            estabelecimento,
        }));
    }
    #endregion

    #region SelRegistro
    /// <summary>
    /// Sets up a single-choice SelRegistro picker over the banks of one Empresa and Revenda, runs
    /// it, and returns the populated object.
    /// </summary>
    public SelRegistro SelRegistroBanco(FinBancoSelRegistroModel request)
    {
        var retorno = new SelRegistro();

            // The key is numeric, shown in the "Cód." column and described by "Banco"; the four
            // column titles follow the order of the SELECT list below.
            retorno.fChaveTipoString = false;
            retorno.fSeparadorCampo = ".";
            retorno.fCampoChave = "Cód.";
            retorno.fCampoDescricao = "Banco";
            retorno.Colunas = new string[] {"Cód.", "Nro.Banco", "Banco", "Agência"};

        // Empresa and Revenda are inserted straight into the SQL text rather than bound as
        // parameters. The query has no ORDER BY.
        var query = $@"SELECT BANCO, 
						    NRO_BANCO, 
							DES_BANCO, 
							DES_AGENCIA
                           FROM FIN_BANCO
                           WHERE EMPRESA = {request.Empresa} 
						 AND REVENDA = {request.Revenda}";

        // The caller's current selection, the query and the display options must all be set before
        // execute() is called, because execute() is the last step here.
        retorno.fSelecionados = request.Selecionados;
            retorno.fCommandText = query;
            retorno.fIndice = 0;
            retorno.fMultiplaEscolha = false;
            retorno.execute();

        return retorno;
    }
    #endregion SelRegistro
}
