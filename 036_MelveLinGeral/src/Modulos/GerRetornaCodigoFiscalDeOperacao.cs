/*
 * Works out a fiscal operation code (CFOP) and a destination tax code from database lookup tables,
 * falling back to the revenda's defaults. RetornaCFO starts from the revenda's default code for
 * outputs or inputs and picks a delivery state. It then refines the code through the
 * state/category table, then through the service table for service items or the NCM range table
 * for goods. Each lookup keeps the code it was given when it finds nothing. AchaCodigoTributacao
 * uses the same state rule to choose a destination tax code, trying the NCM table first. Callers
 * may pass revenda and client parameters to skip loading them.
 */
using MelveLin.DTO.Models.Geral;
using MelveLin.Utils;

namespace MelveLin.Geral.Modulos;

public class GerRetornaCodigoFiscalDeOperacao
{
    /// <summary>
    /// Returns the CFOP and reports through ufEntrega the state used for the lookups; ufEntrega
    /// stays null when no client parameters are found.
    /// </summary>
    public static int RetornaCFO(int empresa, int revenda, string UF, string tipoTransacao, long codigoCliente, int codigoTributacao,
        string tipoItem, string ufForaMunicipio, long? NCM, out string ufEntrega, int pIndicadorPresenca = 0,
        ParametrosRevendaParaCalculoCodigoTributacaoModel parametrosRevenda = null,
        ParametrosClienteParaCodigoTributacaoModel parametrosCliente = null,
        int endClienteEmissaoNf = 0)
    {
        ufEntrega = null;
        // -1 is what the caller gets when the revenda has no default code for this direction and
        // no table lookup matches.
        var iCFOP = -1;

        if (parametrosRevenda == null)
        {
            parametrosRevenda = GerRevendaModulo.GetParametrosParaCalculoCodigoTributacao(empresa, revenda);
        }
        
        var bUsaAcrescimo = parametrosRevenda.RevendaUsaAcrescimoPartilha;
        // An unknown or blank transaction type counts as an output ("S"), so it starts from the
        // revenda's output code.
        var tipoOperacao = GetTipoOperacao(tipoTransacao, "S");
        if (tipoOperacao == "S")
        {
            iCFOP = parametrosRevenda.CodigoFiscalOperacao ?? iCFOP;
        }
        else
        {
            iCFOP = parametrosRevenda.CodigoFiscalOperacaoEntradas ?? iCFOP;
        }
        
        


        if (parametrosCliente == null)
        {
            // A positive endClienteEmissaoNf makes GetParametrosCliente read the state of that
            // numbered client address instead of the client's main record.
            parametrosCliente = GetParametrosCliente(codigoCliente, endClienteEmissaoNf);
        }

        if (parametrosCliente != null)
        {
            // Precedence is the explicit ufForaMunicipio, then the client's delivery state, then
            // the UF argument, with empty strings skipped like nulls.
            ufEntrega = (ufForaMunicipio?.Length>0) 
                        ? ufForaMunicipio 
                        : ((parametrosCliente.EnderecoEntrega?.Length>0) 
                            ? parametrosCliente.EnderecoEntrega
                            : UF
                          );

            var categoria = parametrosCliente.CategoriaCliente ?? 0;

            // When the revenda uses the surcharge-sharing flag and the delivery state differs from
            // UF, some operations are looked up as if delivered in UF.
            if (bUsaAcrescimo && UF != ufEntrega)
            {
                // Trace: presence 1 always resets to UF; presence 0 resets only when the operation
                // is not an input ("E"); any other presence value, such as 2, keeps the delivery
                // state.
                if ((pIndicadorPresenca != 0 || tipoOperacao != "E") && (pIndicadorPresenca == 0 || pIndicadorPresenca == 1))
                {
                    ufEntrega = UF;
                }
            }

            // With no delivery state, no table is consulted and the revenda default is returned
            // unchanged.
            if (ufEntrega?.Length > 0)
            {
                iCFOP = GetCfopFromFatRefCodigoFiscal(empresa, revenda, tipoTransacao, ufEntrega, categoria, codigoTributacao, iCFOP);

                if (tipoItem == "S")
                {
                    // The current CFOP is both the key and the fallback, so a service item with no
                    // row in FAT_CODFISCAL_OPERACAO keeps the code found so far.
                    iCFOP = GetCfopFromFatCodfiscalOperacao(empresa, revenda, iCFOP, iCFOP);
                }

                // Goods without an NCM keep the state/category result; with an NCM, a matching
                // range row overrides it.
                if (tipoItem != "S" && NCM != null)
                {
                    iCFOP = GetCfopFromFatRefNcmCodTrib(empresa, revenda, NCM.Value, tipoTransacao, ufEntrega, categoria, codigoTributacao, iCFOP);
                }
            }
        }

        return iCFOP;
    }
    
    /// <summary>
    /// Same calculation for callers that do not need the delivery state; the out value is
    /// discarded.
    /// </summary>
    public static int RetornaCFO(int empresa, int revenda, string UF, string tipoTransacao, long codigoCliente, int codigoTributacao,
        string tipoItem, string ufForaMunicipio, long? NCM, int pIndicadorPresenca = 0,
        ParametrosRevendaParaCalculoCodigoTributacaoModel parametrosRevenda = null,
        ParametrosClienteParaCodigoTributacaoModel parametrosCliente = null,
        int endClienteEmissaoNf = 0)
    {
        string ufEntrega = null;
        return RetornaCFO(empresa, revenda, UF, tipoTransacao, codigoCliente, codigoTributacao,
            tipoItem, ufForaMunicipio, NCM, out ufEntrega, pIndicadorPresenca, parametrosRevenda, parametrosCliente, endClienteEmissaoNf);
    }

    /// <summary>
    /// Doubles each single quote so the value stays inside the quoted SQL literal; null stays null
    /// and is written into the query as an empty literal.
    /// </summary>
    private static string EscapaSql(string valor)
    {
        return valor?.Replace("'", "''");
    }

    /// <summary>
    /// Matches the NCM against an inclusive range per revenda, transaction type, state, client
    /// category and source tax code; no row gives back iCfopDefault.
    /// </summary>
    private static int GetCfopFromFatRefNcmCodTrib(int empresa, int revenda, long ncm, string tipoTransacao, string ufEntrega,
        int categoria, int codigoTributacao, int iCfopDefault)
    {
        return Conexao.GetInstance().GetScalar<int?>($@" SELECT CODFISCAL_OPERACAO 
                         FROM FAT_REF_NCM_COD_TRIB 
                         WHERE
                         EMPRESA = {empresa}
                         AND REVENDA = {revenda}
                         AND {ncm} BETWEEN NCM_INICIAL AND NCM_FINAL
                         AND TIPO_TRANSACAO = '{EscapaSql(tipoTransacao)}'
                         AND UF = '{EscapaSql(ufEntrega)}'
                         AND CATEGORIA = {categoria}
                         AND COD_TRIBUTACAO_ORI = {codigoTributacao} ", typeof(int)) ?? iCfopDefault;
    
    }

    /// <summary>
    /// Maps an operation CFOP to the service CFOP configured for it in the revenda's fiscal
    /// operation table.
    /// </summary>
    private static int GetCfopFromFatCodfiscalOperacao(int empresa, int revenda, int iCFOP, int iCfopDefault)
    {
        return Conexao.GetInstance().GetScalar<int?>($@" SELECT CODFISCAL_SERVICO 
                         FROM FAT_CODFISCAL_OPERACAO 
                         WHERE
                             EMPRESA = {empresa}
                             AND REVENDA = {revenda}
                             AND CODFISCAL_OPERACAO = {iCFOP} ", typeof(int)) ?? iCfopDefault;
    }

    /// <summary>
    /// State/category lookup for the CFOP, keyed like the NCM lookup but without the NCM range.
    /// </summary>
    private static int GetCfopFromFatRefCodigoFiscal(int empresa, int revenda, string tipoTransacao, string ufEntrega, int categoria, int codigoTributacao, int iCfopDefault)
    {
        return Conexao.GetInstance().GetScalar<int?>($@" SELECT CODFISCAL_OPERACAO
                         FROM FAT_REF_CODIGO_FISCAL 
                         WHERE
                         EMPRESA = {empresa}
                         AND REVENDA = {revenda}
                         AND TIPO_TRANSACAO = '{EscapaSql(tipoTransacao)}'
                         AND UF = '{EscapaSql(ufEntrega)}'
                         AND CATEGORIA = {categoria}
                         AND CODIGO_TRIBUTACAO_ORI = {codigoTributacao} ", typeof(int)) ?? iCfopDefault;

    }

    private static int GetCfopFromGerRevenda(int empresa, int revenda, string tipoOperacao, int iCfopDefault)
    {
        var column = (tipoOperacao == "S") ? "CODFISCAL_OPERACAO" : "CODFISCAL_OPERACAO_ENTRADAS";

        return Conexao.GetInstance().GetScalar<int?>($@" SELECT {column} value FROM GER_REVENDA WHERE EMPRESA = {empresa} AND REVENDA = {revenda} ", typeof(int))
               ?? iCfopDefault;
    }

    private static string GetTipoOperacao(string tipoTransacao, string valorDefault)
    {
        // The TIPO column is read as the operation direction; RetornaCFO compares it with "S" and
        // "E".
        var tipoOperacao = Conexao.GetInstance().GetScalar<string>($@" SELECT TIPO aux FROM FAT_TIPO_TRANSACAO WHERE TIPO_TRANSACAO = '{EscapaSql(tipoTransacao)}' ");

        return string.IsNullOrEmpty(tipoOperacao) ? valorDefault : tipoOperacao;
    }

    /// <summary>
    /// True when at least one client row has this code.
    /// </summary>
    public static bool VerificaClienteExistente(int codigoCliente)
    {
        return Conexao.GetInstance().GetScalar<int>($@"SELECT COUNT(*) FROM FAT_CLIENTE WHERE CLIENTE = {codigoCliente} ") > 0;
    }

    /// <summary>
    /// ENDERECO_MALA = 2 makes the billing state count as the delivery state; any other value uses
    /// UF_ENTREGA.
    /// </summary>
    public static string AchaEnderecoDeEntrega(int codigoCliente)
    {
        return Conexao.GetInstance().GetScalar<string>($@"SELECT 
                        CASE WHEN ENDERECO_MALA = 2
                            THEN UF_COBRANCA 
                            ELSE UF_ENTREGA
                        END 
                    FROM FAT_CLIENTE
                    WHERE CLIENTE = {codigoCliente} ");
    }

    public static int AchaCategoriaDoCliente(int codigoCliente)
    {
        // Gives 0 both when the client does not exist and when its category is null.
        return Conexao.GetInstance().GetScalar<int?>($@"SELECT CATEGORIA FROM FAT_CLIENTE WHERE CLIENTE = {codigoCliente} ", typeof(int)) ?? 0;
    }

    /// <summary>
    /// A null code gives an empty string without querying.
    /// </summary>
    public static string AchaUFCliente(int? codigoCliente)
    {
        if (codigoCliente == null)
        {
            return "";
        }
        return Conexao.GetInstance().GetScalar<string>($@" select UF_ENTREGA from FAT_CLIENTE where CLIENTE = {codigoCliente.Value}");
    }

    /// <summary>
    /// Loads category, delivery state, the category's IPI-in-ICMS-base flag and the average tax
    /// load in one query; the category join is outer, so a client without a category row still
    /// returns.
    /// </summary>
    public static ParametrosClienteParaCodigoTributacaoModel GetParametrosCliente(long codigoCliente, int? nroEndereco = null)
    {
        string strSql = $@"SELECT
                            FC.CATEGORIA CategoriaCliente,
                            CASE WHEN FC.ENDERECO_MALA = 2
                                THEN FC.UF_COBRANCA 
                                ELSE FC.UF_ENTREGA
                            END EnderecoEntrega,
                            FCC.SOMA_IPI_BASE_ICMS_CALC_ST IncluiIpiNaBaseDoIcms,
                            FC.PCT_CARGA_TRIB_MEDIA CargaTributariaMedia
                        FROM FAT_CLIENTE FC LEFT OUTER JOIN FAT_CATEGORIA_CLIENTE FCC ON FC.CATEGORIA = FCC.CATEGORIA
                        WHERE CLIENTE = {codigoCliente} ";

        // A positive address number switches to the client address table, whose UF replaces the
        // billing/delivery choice; a missing address row yields no result.
        if ((nroEndereco ?? 0) > 0)
        {
            strSql = $@"select 
                            fc.CATEGORIA CategoriaCliente,
                            fce.UF EnderecoEntrega, 
                            FCC.SOMA_IPI_BASE_ICMS_CALC_ST IncluiIpiNaBaseDoIcms,
                            FC.PCT_CARGA_TRIB_MEDIA CargaTributariaMedia
                       from FAT_CLIENTE fc 
                        JOIN FAT_CLIENTE_ENDERECO fce ON (fc.CLIENTE = fce.CLIENTE) 
                        LEFT OUTER JOIN FAT_CATEGORIA_CLIENTE FCC ON FC.CATEGORIA = FCC.CATEGORIA
                      where fc.CLIENTE = {codigoCliente}
                        and fce.NRO_ENDERECO = {nroEndereco} ";
        }

        var result = Conexao.GetInstance().Obter<ParametrosClienteParaCodigoTributacaoModel>(strSql, true);

        if (result != null)
        {
            // The DIFAL flag is derived from the chosen delivery state, so it follows whichever
            // query ran.
            result.IcmsStPelaDifal = GerEstadoModulo.EstadoRetornaIcmsPelaDifal(result.EnderecoEntrega);

            // The average tax load is kept only for clients delivered in MT; for any other state
            // it is cleared.
            if (result.CargaTributariaMedia != null && result.EnderecoEntrega != "MT")
            {
                result.CargaTributariaMedia = null;
            }
        }

        return result;
    }
    
    /// <summary>
    /// Reads the ICMS settings of one fiscal operation code for the revenda; the result may be null
    /// when the code is not configured.
    /// </summary>
    public static ParametrosIcmsParaCodigoTributacaoModel GetParametrosIcms(int empresa, int revenda, int codfiscalOperacao)
    {
        string strSql = $@"select CODFISCAL_OPERACAO CodfiscalOperacao,
                                SOMA_ICMS_RETIDO_NOTA SomaIcmsRetidoNota,
                                ALIQUOTA_ICMS AliquotaIcms,
                                ICMS_RETIDO IcmsRetido,
                                CALC_ICMS_RETIDO_SEM_SOMARNF CalcIcmsRetidoSemSomarNf,
                                SOMA_ICMS_RETIDO_NOTA_DE SomaIcmsRetidoNotaDe,
                                SOMA_ICMS_RETIDO_NOTA_PF SomaIcmsRetidoNotaPf,
                                CALCULAR_ICMS_ST_BRUTO CalcularIcmsStBruto,
                                PCT_FECOP PctFecop
                           from FAT_CODFISCAL_OPERACAO
                          where EMPRESA = {empresa}
                            and REVENDA = {revenda}
                            and CODFISCAL_OPERACAO = {codfiscalOperacao} ";

        return Conexao.GetInstance().Obter<ParametrosIcmsParaCodigoTributacaoModel>(strSql, true);
    }
    
    public static char? IncluiIpiNaBaseDoIcms(int categoriaCliente)
    { 
        string strSql = $@"SELECT SOMA_IPI_BASE_ICMS_CALC_ST 
                        FROM FAT_CATEGORIA_CLIENTE WHERE CATEGORIA = {categoriaCliente}";
        // The flag column is read as a single character, null when the category has no row or no
        // value.
        return Conexao.GetInstance().GetScalar<char?>(strSql, typeof(char));
    }

    /// <summary>
    /// Returns a destination tax code, or codigoTributacaoSaida when the client is not found or no
    /// table row matches.
    /// </summary>
    public static int AchaCodigoTributacao(int empresa, int revenda, int codigoCliente, int codigoTributacaoSaida, string tipoTransacao, 
                                           int indicadorDePresenca, string ncm, 
                                           ParametrosRevendaParaCalculoCodigoTributacaoModel parametrosRevenda = null, 
                                           ParametrosClienteParaCodigoTributacaoModel parametrosCliente = null)
    {
        var codigoTributacao = codigoTributacaoSaida;

        if (parametrosCliente == null)
        {
            // Loads the client's main record only; no address number is passed here.
            parametrosCliente = GetParametrosCliente(codigoCliente);
        }

        if (parametrosCliente != null)
        {
            if (parametrosRevenda == null)
            {
                parametrosRevenda = GerRevendaModulo.GetParametrosParaCalculoCodigoTributacao(empresa, revenda);
            }

            var bUsaAcrescimo = parametrosRevenda.RevendaUsaAcrescimoPartilha;
            var ufRevenda = parametrosRevenda.Uf;
            
            var ufCliente = parametrosCliente.EnderecoEntrega;
            
            // Unlike RetornaCFO, only presence indicator 1 moves the lookup to the revenda's
            // state, and the transaction direction is not checked.
            if (ufCliente != ufRevenda && indicadorDePresenca == 1 && bUsaAcrescimo)
            {
                ufCliente = ufRevenda;
            }
            
            var categoriaCliente = parametrosCliente.CategoriaCliente?? 0;

            // A non-numeric NCM skips the NCM table and goes straight to the general table.
            if (ncm != "" && long.TryParse(ncm, out var ncmNumerico))
            {
                var cod_trib = Conexao.GetInstance().GetScalar<int?>($@"SELECT COD_TRIBUTACAO_DEST FROM FAT_REF_NCM_COD_TRIB
                                        WHERE 
                                            EMPRESA = {empresa}
                                            AND REVENDA = {revenda}
                                            AND TIPO_TRANSACAO = '{EscapaSql(tipoTransacao)}'
                                            AND UF = '{EscapaSql(ufCliente)}'
                                            AND CATEGORIA = {categoriaCliente}
                                            AND COD_TRIBUTACAO_ORI = {codigoTributacaoSaida} 
                                            AND {ncmNumerico} between NCM_INICIAL AND NCM_FINAL ", typeof(int));
                if (cod_trib != null)
                {
                    // cod_trib is known to be non-null here, so its own value is returned.
                    return cod_trib.GetValueOrDefault(codigoTributacao);
                }
            }
                

            // Fallback lookup by state and category; COD_TRIBUTACAO_ORI there is named
            // CODIGO_TRIBUTACAO_ORI in this table.
            var codTrib = Conexao.GetInstance().GetScalar<int?>($@"SELECT CODIGO_TRIBUTACAO FROM FAT_REF_CODIGO_FISCAL
                                        WHERE 
                                            EMPRESA = {empresa}
                                            AND REVENDA = {revenda}
                                            AND TIPO_TRANSACAO = '{EscapaSql(tipoTransacao)}'
                                            AND UF = '{EscapaSql(ufCliente)}'
                                            AND CATEGORIA = {categoriaCliente}
                                            AND CODIGO_TRIBUTACAO_ORI = {codigoTributacaoSaida} ", typeof(int));

            // No matching row leaves the incoming tax code unchanged.
            return codTrib.GetValueOrDefault(codigoTributacao);
        }

        return codigoTributacao;
    }
}
