/*
 * Stores, changes and reads service lines of the OFI_SERVICO_OS table through the DbContext
 * inherited from BaseModulo. Inserts and updates take their column values from an
 * OfiServicoOSModel through colon-prefixed named parameters. Reads go through a shared SELECT
 * whose column aliases match the model's property names. A separate method adds up the net value
 * of service lines over a list of OS numbers that it cleans first. Every method passes an optional
 * transaction on to the DbContext, so a caller can group several of these calls into one unit of
 * work.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using Dapper;
using MelveLin.DTO.Models.Oficina;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Extensions;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;

namespace MelveLin.Oficina.Modulo;

public partial class OfiServicoOSModulo : BaseModulo
{
    /// <summary>
    /// Chains to the context constructor with null, so BaseModulo receives no context from this
    /// class.
    /// </summary>
    public OfiServicoOSModulo() : this(null)
    {
    }

    /// <summary>
    /// Hands the context to BaseModulo, and every method below runs its SQL through the inherited
    /// DbContext property.
    /// </summary>
    public OfiServicoOSModulo(IMelveLinDbContext dbContext) : base(dbContext)
    {
    }

    /// <summary>
    /// Inserts one service line built entirely from the model. CORRETIVO and NRO_REQUISICAO_SERV
    /// are read by the SELECT but are not in this column list, so a new row gets whatever the table
    /// gives unlisted columns. When dbTransaction is null, the insert runs outside any caller
    /// transaction.
    /// </summary>
    public void PostOfiServicoOS(OfiServicoOSModel model, IDbTransaction dbTransaction = null)
    {
        // Each placeholder must match a property name on the model passed in. Renaming a model
        // property or a placeholder on only one side breaks the binding for that column.
        const string sql = @"Insert into OFI_SERVICO_OS (
                                        EMPRESA,
                                        REVENDA,
                                        NRO_OS,
                                        NRO_LANCAMENTO,
                                        CONTATO,
                                        NRO_SOLICITACAO,
                                        NRO_LANCAMENTO_SOL,
                                        MECANICO,
                                        SERVICO,
                                        KIT,
                                        CODIGO_TRIBUTACAO,
                                        TIPO_SERVICO,
                                        DTA_REQUISICAO,
                                        NRO_REQUISICAO,
                                        QUANTIDADE,
                                        VAL_DESCONTO,
                                        PER_DESCONTO,
                                        VAL_SERVICO,
                                        VAL_SERVICO_IMP,
                                        TIPO_DESCONTO,
                                        TIPO_REQUISICAO,
                                        VAL_ISS_RETIDO,
                                        SITUACAO,
                                        OBSERVACAO,
                                        DTA_INICIO_SERVICO,
                                        SIT_GARANTIA_GM,
                                        NRO_PRODUTIVOS,
                                        DESCRICAO,
                                        VAL_DESCONTO_FRANQUIA,
                                        CONTATO_DES,
                                        NUMERO_NF_DESPESA,
                                        EMPRESA_NF_DESPESA,
                                        REVENDA_NF_DESPESA,
                                        SERIE_NF_DESPESA,
                                        TPTRANS_NF_DESPESA,
                                        CONTADOR_NF_DESPESA,
                                        VAL_INSS_RETIDO,
                                        VAL_BASE_PCC,
                                        VAL_PIS_ST,
                                        VAL_COFINS_ST,
                                        VAL_CSLL,
                                        VAL_DESCONTO_IRRF,
                                        OBS_MECANICO,
                                        MAODEOBRA_PAF,
                                        BASE_INSS,
                                        VAL_BASE_ISSQN_RETIDO,
                                        CLAIM_NO_ILS,
                                        DAMAGE_CAUSING_ILS,
                                        VAL_BASE_PIS_ST,
                                        VAL_BASE_COFINS_ST,
                                        COD_BARRAS)
                                    Values(
                                      :Empresa , 
                                      :Revenda ,
                                      :NroOS ,
                                      :NroLancamento ,
                                      :Contato ,
                                      :NroSolicitacao ,
                                      :NroLancamentoSOL ,
                                      :Mecanico ,
                                      :Servico ,
                                      :Kit ,
                                      :CodigoTributacao ,
                                      :TipoServico ,
                                      :DtaRequisicao ,
                                      :NroRequisicao ,
                                      :Quantidade ,
                                      :ValDesconto ,
                                      :PerDesconto ,
                                      :ValServico ,
                                      :ValServicoIMP ,
                                      :TipoDesconto ,
                                      :TipoRequisicao ,
                                      :ValISSRetido ,
                                      :Situacao ,
                                      :Observacao ,
                                      :DtaInicioServico ,
                                      :SitGarantiaGM ,
                                      :NroProdutivos ,
                                      :Descricao ,
                                      :ValDescontoFranquia ,
                                      :ContatoDes ,
                                      :NumeroNFDespesa ,
                                      :EmpresaNFDespesa ,
                                      :RevendaNFDespesa ,
                                      :SerieNFDespesa ,
                                      :TptransNFDespesa ,
                                      :ContadorNFDespesa ,
                                      :ValINSSRetido ,
                                      :ValBasePcc ,
                                      :ValPisSt ,
                                      :ValCofinsSt ,
                                      :ValCSLL ,
                                      :ValDescontoIrrf ,
                                      :OBSMecanico ,
                                      :MaoDeObraPAF ,
                                      :BaseINSS ,
                                      :ValBaseISSQNRetido ,
                                      :ClaimNoILS ,
                                      :DamageCausingILS ,
                                      :ValBasePisSt ,
                                      :ValBaseCofinsSt ,
                                      :CodBarras)";

        // This call has no try/catch, unlike PutOfiServicoOS. A database error therefore reaches
        // the caller as it was raised.
        DbContext.Execute(sql, model, dbTransaction);
    }

    /// <summary>
    /// Holds the same aliased column list as SELECT_FROM_OFI_SERVICO_OS, but without the Select
    /// keyword or a FROM clause. Any query built from it must alias OFI_SERVICO_OS as OSO. When a
    /// column is added, both constants need the same change, or the two column lists will drift
    /// apart.
    /// </summary>
    private const string COLUNAS_OFI_SERVICO_OS = @"           OSO.EMPRESA Empresa,
					                                               OSO.REVENDA Revenda,
					                                               OSO.NRO_OS NroOS,
					                                               OSO.NRO_LANCAMENTO NroLancamento,
					                                               OSO.CONTATO Contato,
					                                               OSO.NRO_SOLICITACAO NroSolicitacao,
					                                               OSO.NRO_LANCAMENTO_SOL NroLancamentoSOL,
					                                               OSO.MECANICO Mecanico,
					                                               OSO.SERVICO Servico,
					                                               OSO.KIT Kit,
					                                               OSO.CODIGO_TRIBUTACAO CodigoTributacao,
					                                               OSO.TIPO_SERVICO TipoServico,
					                                               OSO.DTA_REQUISICAO DtaRequisicao,
					                                               OSO.NRO_REQUISICAO NroRequisicao,
					                                               OSO.QUANTIDADE Quantidade,
					                                               OSO.VAL_DESCONTO ValDesconto,
					                                               OSO.PER_DESCONTO PerDesconto,
					                                               OSO.VAL_SERVICO ValServico,
					                                               OSO.VAL_SERVICO_IMP ValServicoIMP,
					                                               OSO.TIPO_DESCONTO TipoDesconto,
					                                               OSO.TIPO_REQUISICAO TipoRequisicao,
					                                               OSO.VAL_ISS_RETIDO ValIssRetido,
					                                               OSO.SITUACAO Situacao,
					                                               OSO.OBSERVACAO Observacao,
					                                               OSO.DTA_INICIO_SERVICO DtaInicioServico,
					                                               OSO.SIT_GARANTIA_GM SitGarantiaGm,
					                                               OSO.NRO_PRODUTIVOS NroProdutivos,
					                                               OSO.DESCRICAO Descricao,
					                                               OSO.VAL_DESCONTO_FRANQUIA ValDescontoFranquia,
					                                               OSO.CONTATO_DES ContatoDes,
					                                               OSO.NUMERO_NF_DESPESA NumeroNFDespesa,
					                                               OSO.EMPRESA_NF_DESPESA EmpresaNFDespesa,
					                                               OSO.REVENDA_NF_DESPESA RevendaNFDespesa,
					                                               OSO.SERIE_NF_DESPESA SerieNFDespesa,
					                                               OSO.TPTRANS_NF_DESPESA TptransNFDespesa,
					                                               OSO.CONTADOR_NF_DESPESA ContadorNFDespesa,
					                                               OSO.VAL_INSS_RETIDO ValINSSRetido,
					                                               OSO.VAL_BASE_PCC ValBasePcc,
					                                               OSO.VAL_PIS_ST ValPisSt,
					                                               OSO.VAL_COFINS_ST ValCofinsSt,
					                                               OSO.VAL_CSLL ValCSLL,
					                                               OSO.VAL_DESCONTO_IRRF ValDescontoIrrf,
					                                               OSO.OBS_MECANICO OBSMecanico,
					                                               OSO.MAODEOBRA_PAF MaoDeObraPAF,
					                                               OSO.BASE_INSS BaseINSS,
					                                               OSO.VAL_BASE_ISSQN_RETIDO ValBaseISSQNRetido,
					                                               OSO.CLAIM_NO_ILS ClaimNoILS,
					                                               OSO.DAMAGE_CAUSING_ILS DamageCausingILS,
					                                               OSO.VAL_BASE_PIS_ST ValBasePisSt,
					                                               OSO.VAL_BASE_COFINS_ST ValBaseCofinsSt,
                                                                   OSO.CORRETIVO Corretivo,
					                                               OSO.COD_BARRAS CodBarras,
                                                                   OSO.NRO_REQUISICAO_SERV NroRequisicaoServ ";

    /// <summary>
    /// Every alias is a model property name, which is how the rows map onto OfiServicoOSModel. The
    /// string ends right after the OSO table alias, so any WHERE text appended to it must start
    /// with a space.
    /// </summary>
    private const string SELECT_FROM_OFI_SERVICO_OS = @"Select            OSO.EMPRESA Empresa,
					                                               OSO.REVENDA Revenda,
					                                               OSO.NRO_OS NroOS,
					                                               OSO.NRO_LANCAMENTO NroLancamento,
					                                               OSO.CONTATO Contato,
					                                               OSO.NRO_SOLICITACAO NroSolicitacao,
					                                               OSO.NRO_LANCAMENTO_SOL NroLancamentoSOL,
					                                               OSO.MECANICO Mecanico,
					                                               OSO.SERVICO Servico,
					                                               OSO.KIT Kit,
					                                               OSO.CODIGO_TRIBUTACAO CodigoTributacao,
					                                               OSO.TIPO_SERVICO TipoServico,
					                                               OSO.DTA_REQUISICAO DtaRequisicao,
					                                               OSO.NRO_REQUISICAO NroRequisicao,
					                                               OSO.QUANTIDADE Quantidade,
					                                               OSO.VAL_DESCONTO ValDesconto,
					                                               OSO.PER_DESCONTO PerDesconto,
					                                               OSO.VAL_SERVICO ValServico,
					                                               OSO.VAL_SERVICO_IMP ValServicoIMP,
					                                               OSO.TIPO_DESCONTO TipoDesconto,
					                                               OSO.TIPO_REQUISICAO TipoRequisicao,
					                                               OSO.VAL_ISS_RETIDO ValIssRetido,
					                                               OSO.SITUACAO Situacao,
					                                               OSO.OBSERVACAO Observacao,
					                                               OSO.DTA_INICIO_SERVICO DtaInicioServico,
					                                               OSO.SIT_GARANTIA_GM SitGarantiaGm,
					                                               OSO.NRO_PRODUTIVOS NroProdutivos,
					                                               OSO.DESCRICAO Descricao,
					                                               OSO.VAL_DESCONTO_FRANQUIA ValDescontoFranquia,
					                                               OSO.CONTATO_DES ContatoDes,
					                                               OSO.NUMERO_NF_DESPESA NumeroNFDespesa,
					                                               OSO.EMPRESA_NF_DESPESA EmpresaNFDespesa,
					                                               OSO.REVENDA_NF_DESPESA RevendaNFDespesa,
					                                               OSO.SERIE_NF_DESPESA SerieNFDespesa,
					                                               OSO.TPTRANS_NF_DESPESA TptransNFDespesa,
					                                               OSO.CONTADOR_NF_DESPESA ContadorNFDespesa,
					                                               OSO.VAL_INSS_RETIDO ValINSSRetido,
					                                               OSO.VAL_BASE_PCC ValBasePcc,
					                                               OSO.VAL_PIS_ST ValPisSt,
					                                               OSO.VAL_COFINS_ST ValCofinsSt,
					                                               OSO.VAL_CSLL ValCSLL,
					                                               OSO.VAL_DESCONTO_IRRF ValDescontoIrrf,
					                                               OSO.OBS_MECANICO OBSMecanico,
					                                               OSO.MAODEOBRA_PAF MaoDeObraPAF,
					                                               OSO.BASE_INSS BaseINSS,
					                                               OSO.VAL_BASE_ISSQN_RETIDO ValBaseISSQNRetido,
					                                               OSO.CLAIM_NO_ILS ClaimNoILS,
					                                               OSO.DAMAGE_CAUSING_ILS DamageCausingILS,
					                                               OSO.VAL_BASE_PIS_ST ValBasePisSt,
					                                               OSO.VAL_BASE_COFINS_ST ValBaseCofinsSt,
                                                                   OSO.CORRETIVO Corretivo,
					                                               OSO.COD_BARRAS CodBarras,
                                                                   OSO.NRO_REQUISICAO_SERV NroRequisicaoServ  From OFI_SERVICO_OS OSO";

    /// <summary>
    /// Finds the row from the model's Empresa and Revenda together with the nroOs and nroLancamento
    /// arguments. The SET list also writes NRO_OS and NRO_LANCAMENTO from the model. For example,
    /// with nroOs = 10 and model.NroOS = 11, the row matched as OS 10 is renumbered to 11. Empresa
    /// and Revenda come from the same model values in both SET and WHERE, so this method cannot
    /// change them. If no row matches, nothing is updated and no error is raised here.
    /// </summary>
    public void PutOfiServicoOS(OfiServicoOSModel model, int nroOs, int nroLancamento, IDbTransaction transaction = null)
    {
        // The two int arguments are written into the SQL text as their decimal digits. All other
        // values are bound from the model.
        string sql = $@"UPDATE OFI_SERVICO_OS SET 
                            EMPRESA = :Empresa ,
					        REVENDA = :Revenda ,
					        NRO_OS = :NroOS ,
					        NRO_LANCAMENTO = :NroLancamento ,
					        CONTATO = :Contato ,
					        NRO_SOLICITACAO = :NroSolicitacao ,
					        NRO_LANCAMENTO_SOL = :NroLancamentoSOL,
					        MECANICO = :Mecanico ,
					        SERVICO = :Servico ,
					        KIT = :Kit ,
					        CODIGO_TRIBUTACAO = :CodigoTributacao ,
					        TIPO_SERVICO = :TipoServico ,
					        DTA_REQUISICAO = :DtaRequisicao ,
					        NRO_REQUISICAO = :NroRequisicao ,
					        QUANTIDADE = :Quantidade ,
					        VAL_DESCONTO = :ValDesconto ,
					        PER_DESCONTO = :PerDesconto ,
					        VAL_SERVICO = :ValServico ,
					        VAL_SERVICO_IMP = :ValServicoIMP ,
					        TIPO_DESCONTO = :TipoDesconto ,
					        TIPO_REQUISICAO = :TipoRequisicao ,
					        VAL_ISS_RETIDO = :ValISSRetido ,
					        SITUACAO = :Situacao ,
					        OBSERVACAO = :Observacao ,
					        DTA_INICIO_SERVICO = :DtaInicioServico ,
					        SIT_GARANTIA_GM = :SitGarantiaGM,
					        NRO_PRODUTIVOS = :NroProdutivos ,
					        DESCRICAO = :Descricao ,
					        VAL_DESCONTO_FRANQUIA = :ValDescontoFranquia ,
					        CONTATO_DES = :ContatoDes ,
					        NUMERO_NF_DESPESA = :NumeroNFDespesa ,
					        EMPRESA_NF_DESPESA = :EmpresaNFDespesa ,
					        REVENDA_NF_DESPESA = :RevendaNFDespesa ,
					        SERIE_NF_DESPESA = :SerieNFDespesa ,
					        TPTRANS_NF_DESPESA = :TptransNFDespesa ,
					        CONTADOR_NF_DESPESA = :ContadorNFDespesa ,
					        VAL_INSS_RETIDO = :ValINSSRetido ,
					        VAL_BASE_PCC = :ValBasePcc ,
					        VAL_PIS_ST = :ValPisSt ,
					        VAL_COFINS_ST = :ValCofinsSt ,
					        VAL_CSLL = :ValCSLL ,
					        VAL_DESCONTO_IRRF = :ValDescontoIrrf ,
					        OBS_MECANICO = :OBSMecanico ,
					        MAODEOBRA_PAF = :MaoDeObraPAF ,
					        BASE_INSS = :BaseINSS ,
					        VAL_BASE_ISSQN_RETIDO = :ValBaseISSQNRetido ,
					        CLAIM_NO_ILS = :ClaimNoILS ,
					        DAMAGE_CAUSING_ILS = :DamageCausingILS,
					        VAL_BASE_PIS_ST = :ValBasePisSt,
					        VAL_BASE_COFINS_ST = :ValBaseCofinsSt,
					        COD_BARRAS = :CodBarras
                    WHERE EMPRESA = :Empresa
					AND REVENDA = :Revenda
					AND NRO_OS = {nroOs}
					AND NRO_LANCAMENTO = {nroLancamento} ";

        // Any database error is rethrown as BeltaroException with a fixed Portuguese user message.
        // The original exception is kept as the inner exception, and its message is passed along.
        try
        {
            DbContext.Execute(sql, model, transaction);
        }
        catch (Exception ex)
        {
            throw new BeltaroException(ex, "Não foi possível atualizar as informações do serviço.", ex.Message);
        }
    }

    /// <summary>
    /// Returns the summed net value of the service lines for one company (empresa) and branch
    /// (revenda) over a comma-separated list of OS numbers. It returns null when the list holds no
    /// usable number, and SQL SUM also gives NULL when no row passes the filters. Lines whose
    /// SITUACAO is 'B' and lines with zero or negative quantity are left out.
    /// </summary>
    public decimal? ValorTotalServicosOS(int empresa, int revenda, string numerosOS, IDbTransaction transaction = null)
    {
        // Splits the input on commas, trims spaces and then single quotes from each piece, and
        // keeps only pieces that long.TryParse accepts. For example, "'12', 15,abc" becomes
        // "12,15". A null input becomes an empty string, which splits into one empty piece that is
        // then dropped. The trims run in this order so that " '7' " still yields 7.
        var numerosValidos = string.Join(",", (numerosOS ?? string.Empty)
            .Split(',')
            .Select(n => n.Trim().Trim('\''))
            .Where(n => long.TryParse(n, out _)));

        // Returns before querying because an empty IN list would not be valid SQL.
        if (numerosValidos.Length == 0)
            return null;

        // Per row, the value is QUANTIDADE times VAL_SERVICO minus each deduction, where a NULL
        // deduction counts as 0. Example: quantity 2 and service value 100 give 200; minus
        // discount 10, PIS 1 + COFINS 2 + CSLL null (0), ISS 5, INSS null (0) and IRRF 3, the row
        // gives 179. VAL_SERVICO has no COALESCE, so a row with a NULL service value yields NULL
        // and SUM skips it. Empresa and revenda are written in as int text.
        var sql = $@"select SUM((OSO.QUANTIDADE * OSO.VAL_SERVICO)
                                   - COALESCE(OSO.VAL_DESCONTO,0)
                                   - (COALESCE(OSO.VAL_PIS_ST, 0) + COALESCE(OSO.VAL_COFINS_ST, 0) + COALESCE(OSO.VAL_CSLL, 0))
                                   - COALESCE(OSO.VAL_ISS_RETIDO,0)
                                   - COALESCE(OSO.VAL_INSS_RETIDO,0)
                                   - COALESCE(OSO.VAL_DESCONTO_IRRF,0)
                                   ) VALOR
                           from OFI_SERVICO_OS OSO
                          where OSO.EMPRESA = {empresa}
                            and OSO.REVENDA = {revenda}
                            and OSO.NRO_OS in ({numerosValidos})
                            and OSO.SITUACAO <> 'B'
                            and OSO.QUANTIDADE > 0";

        // The nullable type carries the NULL that SUM returns when no row qualifies. Only the
        // transaction is passed, because every value is already in the SQL text.
        return DbContext.ExecuteScalar<decimal?>(sql, transaction: transaction);
    }

    /// <summary>
    /// Lists every service line of one OS that belongs to one solicitation number and solicitation
    /// entry. This method takes a DbTransaction, while the other methods take an IDbTransaction, so
    /// a caller holding only the interface has to supply the concrete type.
    /// </summary>
    public List<OfiServicoOSModel> ObterListOfiServicoOs(int empresa, int revenda, int nroOs, int nroSolicitacao, int nroLancamentoSol, DbTransaction transaction = null)
    {
        // Both operands are constants, so the whole query is a compile-time constant. The leading
        // space keeps WHERE apart from the OSO table alias. The column names are unqualified,
        // which works because only one table is in the FROM clause.
        const string sql = SELECT_FROM_OFI_SERVICO_OS + @" WHERE EMPRESA = :empresa
        AND REVENDA = :revenda
        AND NRO_OS = :nroOs
        AND NRO_SOLICITACAO = :nroSolicitacao 
        AND NRO_LANCAMENTO_SOL = :nroLancamentoSol ";

        // The anonymous object's property names must match the lowercase placeholders in the WHERE
        // clause. Each value is bound as a parameter rather than written into the text.
        var param = new { empresa, revenda, nroOs, nroSolicitacao, nroLancamentoSol };
        // Rows are mapped into OfiServicoOSModel through the property-name aliases of the shared
        // SELECT, so a column missing from that alias list stays at the model's default.
        return DbContext.ObterLista<OfiServicoOSModel>(sql, param, transaction);
    }
}
