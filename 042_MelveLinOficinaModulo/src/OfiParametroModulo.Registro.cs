using System;
using System.Data;
using System.Linq;
using MelveLin.DTO.Interfaces.Oficina;
using MelveLin.DTO.Models.Oficina;
using MelveLin.Infra.Modulos;

namespace MelveLin.Oficina.Modulo;

public partial class OfiParametroModulo : BaseModulo, IOfiParametroModulo
{
    /// <summary>
    /// Retornar os Departamentos dos parâmetros (OS Interna, OS Externa e Interna Débito)
    /// </summary>
    public ObterDepartamentoParametroModel ObterDepartamentosParametros(int empresa, int revenda, IDbTransaction conexao = null)
    {
            
        var query = @"SELECT DEPARTAMENTO_OSINTERNA AS DepartamentoOsInterna, DEPARTAMENTO_OSEXTERNA AS DepartamentoOsExterna, DEPTO_INTERNA_DEBITO AS DepartamentoInternaDebito
                            from OFI_PARAMETRO where EMPRESA = :empresa and REVENDA = :revenda ";

        return DbContext.Obter<ObterDepartamentoParametroModel>(query, new { Empresa = empresa, Revenda = revenda }, conexao);
    }

    public int RetornaCondicaoNaoNegociavel(int Empresa, int Revenda, IDbTransaction transaction = null)
    {
        const string query =
            @"select CONDICAO_NAO_NEGOCIAVEL
                              from OFI_PARAMETRO
                             where EMPRESA = :Empresa
                               and REVENDA = :Revenda";

        // A missing row or a null column both come back as null here.
        var retorno = DbContext.ObterScalar<int?>(query, new { Empresa, Revenda }, transaction);
        // With no settings row or no condition configured, the result is 0.
        return retorno ?? 0;
    }

    public DateTime ObterDtaCalendario(int empresa, int revenda, DateTime data)
    {
        // A row comes back only when the branch blocks Sundays and holidays ('S') and the calendar
        // marks that exact date as type 'F'.
        const string sqlObterDtaCalendario =
            @"select DTA_CALENDARIO DtaCalendario from OFI_PARAMETRO OP, GER_CALENDARIO GC
                           where OP.EMPRESA = :empresa
                             and OP.REVENDA = :revenda
                             and OP.EMPRESA = GC.EMPRESA 
                             and OP.REVENDA = GC.REVENDA 
                             and OP.BLOQ_DOMINGO_FERIADO = 'S'
                             and GC.DTA_CALENDARIO = :data
                             and GC.TIPO_DA_DATA = 'F'";

        object objParametros = new
        {
            empresa,
            revenda,
            data,
        };

        // No transaction is passed here, unlike the other reads, so this query runs outside any
        // transaction the caller holds.
        string retorno = DbContext.Obter<string>(sqlObterDtaCalendario, objParametros);
        // Convert.ToDateTime on a null string gives DateTime.MinValue, so MinValue means the date
        // is not a blocked holiday, and callers must compare against it rather than null.
        return string.IsNullOrEmpty(retorno) ? Convert.ToDateTime((string)null) : Convert.ToDateTime(retorno);
    }

    public OfiParametroCompletoModel ObterRegistroOfiParametro(int empresa, int revenda, IDbTransaction transaction = null)
    {
        return this.ObterRegistroOfiParametro(new OfiParametroBaseModel() { Empresa = empresa, Revenda = revenda}, transaction);
    }

    /// <summary>
    /// SELECT of every column of OFI_PARAMETRO that OfiParametroCompletoModel maps with [Column],
    /// each aliased to its property, for one company and store. Built once from the model.
    /// </summary>
    private static readonly Lazy<string> sqlRegistroOfiParametro = new Lazy<string>(() => MontaSelectOfiParametro(typeof(OfiParametroCompletoModel)));

    /// <summary>
    /// Builds "SELECT COLUNA Propriedade, ... FROM OFI_PARAMETRO WHERE EMPRESA = :Empresa AND
    /// REVENDA = :Revenda" from the [Column] attributes of the model's public properties.
    /// Properties without [Column] are left out.
    /// </summary>
    public static string MontaSelectOfiParametro(Type modelo)
    {
        var colunas = modelo.GetProperties(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance)
            .Select(p => new { Propriedade = p.Name, Coluna = (System.Reflection.CustomAttributeExtensions.GetCustomAttribute<System.ComponentModel.DataAnnotations.Schema.ColumnAttribute>(p))?.Name })
            .Where(c => !string.IsNullOrEmpty(c.Coluna))
            .Select(c => c.Coluna + " " + c.Propriedade);

        return "SELECT " + string.Join(",\n       ", colunas) + "\n  FROM OFI_PARAMETRO\n WHERE EMPRESA = :Empresa\n   AND REVENDA = :Revenda";
    }

    /// <summary>
    /// Reads the full parameter record identified by the base model; null when the store has no
    /// OFI_PARAMETRO row.
    /// </summary>
    public OfiParametroCompletoModel ObterRegistroOfiParametro(OfiParametroBaseModel identificadorRegistro, IDbTransaction transaction = null)
    {
        return DbContext.Obter<OfiParametroCompletoModel>(sqlRegistroOfiParametro.Value, new { identificadorRegistro.Empresa, identificadorRegistro.Revenda }, transaction);
    }

    /// <summary>
    /// Reads the entry-invoice parameters (industrialisation and the disaggregation invoice's
    /// transaction and series) for one company and store.
    /// </summary>
    public ObterParametroNotaEntradaModel ObterParametroNotaEntrada(int empresa, int revenda)
    {
        var query = @"SELECT UTILIZA_INDUSTRIALIZACAO UtilizaIndustrializacao,
                             TRANSACAO_NF_DESAGREGA TransacaoNfDesagrega,
                             SERIE_NF_DESAGREGA SerieNfDesagrega
                        FROM OFI_PARAMETRO
                       WHERE EMPRESA = :empresa
                         AND REVENDA = :revenda";

        return DbContext.Obter<ObterParametroNotaEntradaModel>(query, new { empresa, revenda });
    }

    /// <summary>
    /// Value of one OFI_PARAMETRO column, as text, for one company and store. The column name is
    /// spliced into the SQL, so it must be a single plain identifier; anything else is rejected
    /// before the query is built. Company and store stay bound parameters.
    /// </summary>
    public string ObterParametroOficina(int empresa, int revenda, string parametro, IDbTransaction transaction = null)
    {
        if (!ParametroOficinaValido(parametro))
            throw new ArgumentException("Parâmetro inválido.", nameof(parametro));

        string query = "SELECT " + parametro + @"
                          FROM OFI_PARAMETRO
                         WHERE EMPRESA = :empresa
                           AND REVENDA = :revenda";

        return DbContext.ObterScalar<string>(query, new { empresa, revenda }, transaction);
    }

    /// <summary>
    /// A column name accepted by ObterParametroOficina: a letter or underscore, then letters,
    /// digits, underscore, $ or #.
    /// </summary>
    public static bool ParametroOficinaValido(string parametro)
    {
        return !string.IsNullOrEmpty(parametro) && System.Text.RegularExpressions.Regex.IsMatch(parametro, "^[A-Za-z_][A-Za-z0-9_$#]*$");
    }
}
